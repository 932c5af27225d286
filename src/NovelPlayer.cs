/*
 * Plays decoded novel commands inside a Unity coroutine, turning each one into a call on the
 * host's Callback delegates. Scripts enter through AddHistoryCommand (before Start) or
 * AddDialogCommand and go to PreloadResourceFunc; they reach commandBuffer only when that preload
 * reports completion. Start launches WaitRun, which holds until the history preload clears wait,
 * then runs Run. Run takes at most one command per frame, and pauses while a message awaits Next,
 * an image change awaits completion, or skip mode meets a character transition. End and checkpoint
 * commands set IsEnd and stop the loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RoomCommand;
using UnityEngine;

public class NovelPlayer {
	public struct Function {
		public LogMessageDelegate LogMessage { get; set; }
		public ExcuteFunctionInMessageDelegate ExcuteFunctionInMessageFunc { get; set; }
		public PreloadResourceDelegate PreloadResourceFunc { get; set; }
		public Action StopAuto { get; set; }
		public IsSkipDelegate  IsSkip { get; set; }

		public delegate void LogMessageDelegate(string name, string message, string overrideName);
		public delegate string ExcuteFunctionInMessageDelegate(string message);
		public delegate void PreloadResourceDelegate(List<ICommand> command, Action onComplete, Action<float> onLoaded);
		public delegate bool IsSkipDelegate ();
	}

	public struct Callback {
		public Action BufferEmpty { get; set; }
		public SetCallbackDelegate SetBGCallback { get; set; }
		public SetCGDelegate SetCGCallback { get; set; }
		public Action RemoveBGCallback { get; set; }
		public Action<bool> RemoveCGCallback { get; set; }
		public SetCallbackDelegate SetFGCallback { get; set; }
		public SetCallbackDelegate SetFGMiniCallback { get; set; }
		public Action RemoveFGCallback { get; set; }
		public Action RemoveFGMiniCallback { get; set; }
		public SetWithCompleteCallbackDelegate SetImageCallback { get; set; }
		public OnCompleteCallbackDelegate RemoveImageCallback { get; set; }
		public SetCharacterCallbackDelegate SetCharacterCallback { get; set; }
		public SlotCallbackDelegate RemoveCharacterCallback { get; set; }
		public ShowMessageCallbackDelegate ShowMessageCallback { get; set; }
		public Action HideMessageCallback { get; set; }
		public ShowChoiceCallbackDelegate ShowChoiceCallback { get; set; }
		public SetCallbackDelegate SetMusicCallback { get; set; }
		public Action RemoveMusicCallback { get; set; }
		public SetCallbackDelegate PlaySoundFxCallback { get; set; }
		public SlotCallbackDelegate ShakeCallback { get; set; }
		public Action ShakeMeCallback { get; set; }
		public Action EndCallback { get; set; }
		public SetMultipleCallbackDelegate SetImageOnExit { get; set; }
		public Action ShowSaveCheckpoint { get; set; }

		public delegate void OnCompleteCallbackDelegate(Action onComplete);
		public delegate void PlayEffectCallbackDelegate(string key, IReadOnlyList<(string name, bool isLoating)> effect);
		public delegate void SetCGDelegate (string key, string name, bool fade, string sound);
		public delegate void SetCallbackDelegate(string key, string name);
		public delegate void SetCharacterCallbackDelegate (int slot, string key, string actionKey, string name, string act, string transition);
		public delegate void SetIsSkipDelegate (bool isSkip);
		public delegate void SetMultipleCallbackDelegate(string key, IReadOnlyList<string> name);
		public delegate void SetWithCompleteCallbackDelegate(string key, string name, Action onComplete);
		public delegate void ShowChoiceCallbackDelegate (string name, RoomCommand.ChoiceData[] choice);
		public delegate void ShowMessageCallbackDelegate(string name, string message, string overrideName);
		public delegate void SlotCallbackDelegate(int slot);
	}
	
	private readonly Function function;
	private readonly Callback callback;
	private readonly GameState gameState;
	
	/// <summary>
	/// Rejects a second Start call and blocks AddHistoryCommand once playback has begun.
	/// </summary>
	private bool started;
	private readonly List<ICommand> commandBuffer = new();
	/// <summary>
	/// Raised while history commands preload; WaitRun holds playback until it clears, and dialog
	/// preloads finishing meanwhile are deferred.
	/// </summary>
	private bool wait;
	/// <summary>
	/// Set by a message command and cleared only by Next, so Run pauses on each message until the
	/// host advances.
	/// </summary>
	private bool waitNext;
	/// <summary>
	/// Set by an image command outside skip mode and cleared by that image callback's completion
	/// action.
	/// </summary>
	private bool waitFade;
	/// <summary>
	/// Multicast list of deferred dialog appends, run after the history preload so history commands
	/// stay ahead of them in the buffer.
	/// </summary>
	private Action waitHistoryAction;
	public bool IsEnd { get; private set; }

	public NovelPlayer(Function func, Callback callback, GameState gameState) {
		this.function = func;
		this.callback = callback;
		this.gameState = gameState;
	}

	public void Start(MonoBehaviour runner) {
		if (started) {
			throw new Exception("Start alreay called");
		}

		started = true;
		runner.StartCoroutine(WaitRun(runner));
	}

	/// <summary>
	/// Logs every decoded message as already seen and collects the commands into a NovelCommand,
	/// whose SetupCommand runs before the result is read.
	/// </summary>
	public void AddHistoryCommand(string data) {
		if (started) {
			throw new Exception("AddHistoryCommand can't call after start");
		}

		NovelCommand novelCommand = new();

		foreach (var command in Decoder.NovelDecode(data, x => function.ExcuteFunctionInMessageFunc.Invoke(x))) {
			AddLog(command);
			novelCommand.AssignCommand(command);
		}

		novelCommand.SetupCommand();

		// Raised before preloading so playback cannot begin on an empty buffer.
		wait = true;
		function.PreloadResourceFunc?.Invoke(novelCommand.GetCommand(), () => {
			commandBuffer.AddRange(novelCommand.GetCommand());
			wait = false;

			// Appends dialog commands whose preload finished during history loading; clearing the
			// field afterwards keeps them from being appended twice.
			if (waitHistoryAction != null) {
				waitHistoryAction?.Invoke();
				waitHistoryAction = null;
			}
		}, null);
	}

	/// <summary>
	/// Decodes every string into one list, so all lines are preloaded together and appended as a
	/// single block.
	/// </summary>
	public void AddDialogCommand(string[] data) {
		List<ICommand> commands = new();
		foreach (var d in data) {
			commands.AddRange(Decoder.NovelDecode(d, (x) => function.ExcuteFunctionInMessageFunc.Invoke(x)));
		}

		function.PreloadResourceFunc?.Invoke(commands, () => {
			// While history is still loading, the append is queued behind it instead of landing
			// first.
			if (wait) {
				waitHistoryAction += () => {
					commandBuffer.AddRange(commands);
				};
				return;
			}
			
			commandBuffer.AddRange(commands);
		}, null);
	}
	
	public void AddDialogCommand(string data) {
		var command = Decoder.NovelDecode(data, (x) => function.ExcuteFunctionInMessageFunc.Invoke(x)).ToList();
		function.PreloadResourceFunc?.Invoke(command, () => {
			if (wait) {
				waitHistoryAction += () => {
					commandBuffer.AddRange(command);
				};
				return;
			}
			
			commandBuffer.AddRange(command);
		}, null);
	}
	
	public void AddDialogCommand(List<ICommand> command) {
		function.PreloadResourceFunc?.Invoke(command, () => {
			if (wait) {
				waitHistoryAction += () => {
					commandBuffer.AddRange(command);
				};
				return;
			}
			
			commandBuffer.AddRange(command);
		}, null);
	}

	/// <summary>
	/// Only releases the message pause; image waits and skip-mode transition waits are unaffected.
	/// </summary>
	public void Next() {
		waitNext = false;
	}

	/// <summary>
	/// Only message commands are logged; every other command type passes through silently.
	/// </summary>
	private void AddLog(ICommand command) {
		if (command is NovelMessageCommand script) {
			function.LogMessage?.Invoke(script.Character, script.Message, script.OverrideName);
		}
	}

	/// <summary>
	/// Checks wait each frame so Run starts only after history commands are in the buffer.
	/// </summary>
	private IEnumerator WaitRun(MonoBehaviour runner) {
		yield return new WaitWhile(() => {
			return wait;
		});

		runner.StartCoroutine(Run());
	}

	private IEnumerator Run() {
		while (!IsEnd) {
			// In skip mode, playback also holds while a character transition is still running.
			var shouldWait = (function.IsSkip?.Invoke() ?? false) && VNCharacterTransition.isTransitioning;
			if (commandBuffer.Count > 0 && !waitNext && !waitFade && !shouldWait) {
				var command = commandBuffer[0];
				// Taking from the front keeps commands in the order they were appended.
				commandBuffer.RemoveAt(0);
				AddLog(command);

				switch (command) {
					case DelayCommand o: {
						// Skip mode turns delays into zero-length waits; a delay of 2 becomes 0
						// while skipping.
						var time = function.IsSkip?.Invoke() ?? false
							? 0
							: o.Delay;
						yield return new WaitForSeconds(GetCalcuratedDelayTime(time));
						break;
					}

					case BGCommand o: {
						if (o.IsEmpty) {
							callback.RemoveBGCallback?.Invoke();
						}
						else {
							callback.SetBGCallback?.Invoke("BG", o.BG);
						}

						break;
					}

					case FGCommand o: {
						if (o.IsEmpty) {
							callback.RemoveFGCallback?.Invoke();
						}
						else {
							callback.SetFGCallback?.Invoke("FG", o.FG);
						}

						break;
					}

					case FGMiniCommand o: {
						if (o.IsEmpty) {
							callback.RemoveFGMiniCallback?.Invoke();
						}
						else {
							callback.SetFGMiniCallback?.Invoke("FGMini", o.FGMini);
						}

						break;
					}

					case CGCommand o: {
						if (o.IsEmpty) {
							callback.RemoveCGCallback?.Invoke(o.Fade);
						}
						else {
							callback.SetCGCallback?.Invoke("CG", o.CG, o.Fade, o.Sound);
						}

						break;
					}

					case NovelImageCommand o: {
						// While skipping, waitFade is false at once, so Run does not wait for the
						// image change to finish.
						waitFade = !(function.IsSkip?.Invoke() ?? false);

						if (o.IsEmpty) {
							callback.RemoveImageCallback?.Invoke(() => {
								waitFade = false;
							});
						}
						else {
							callback.SetImageCallback?.Invoke("Image", o.Image, () => {
								waitFade = false;
							});
						}

						break;
					}

					case NovelCharacterCommand o: {
						if (o.IsEmpty) {
							callback.RemoveCharacterCallback?.Invoke((int)o.PositionSlot);
						}
						else {
							callback.SetCharacterCallback?.Invoke((int)o.PositionSlot, "Character", "Act", o.Character, o.Act, o.Transition);
						}
						break;
					}

					case NovelMessageCommand o: {
						waitNext = true;
						callback.ShowMessageCallback?.Invoke(o.Character, o.Message, o.OverrideName);
						break;
					}

					case NovelHideMessageCommand o: {
						callback.HideMessageCallback?.Invoke();
						break;
					}

					case NovelChoiceCommand o: {
						// Unlike a message, a choice does not set waitNext, so Run keeps taking
						// commands after showing it; game speed returns to 1 in skip mode.
						callback.ShowChoiceCallback?.Invoke(o.Character, o.Choice);
						
						// Reset skipmode
						if (function.IsSkip?.Invoke() ?? false) {
							Utility.SetGameSpeed(1);
						}
						break;
					}

					case MusicCommand o: {
						if (o.IsEmpty) {
							callback.RemoveMusicCallback?.Invoke();
						}
						else {
							callback.SetMusicCallback?.Invoke("Music", o.Music);
						}

						break;
					}

					case SoundCommand o: {
						// Sound effects are dropped entirely while skipping, not queued for later.
						if (function.IsSkip?.Invoke() ?? false) {
							break;
						}
						
						callback.PlaySoundFxCallback?.Invoke("Sound", o.Sound);
						break;
					}

					case ShakeCommand o: {
						// Me goes to its own callback; any other position is passed on as its slot
						// number.
						if (o.Shake == ShakeCommand.Position.Me) {
							callback.ShakeMeCallback?.Invoke();
						}
						else {
							callback.ShakeCallback?.Invoke((int)o.Shake);
						}

						break;
					}

					case EndRoomCommand o: {
						if (function.IsSkip?.Invoke() ?? false) {
							Utility.SetGameSpeed(1);
						}
						
						// Setting IsEnd ends the Run loop after this pass; commands still in the
						// buffer never run.
						IsEnd = true;
						function.StopAuto?.Invoke();
						callback.EndCallback?.Invoke();
						break;
					}

					case ImageOnExit o: {
						callback.SetImageOnExit?.Invoke("Image", o.Image);
						break;
					}

					case CheckpointCommand o: {
						// Ends playback like EndRoomCommand, then also asks the host to show the
						// save checkpoint.
						IsEnd = true;
						function.StopAuto?.Invoke();
						callback.EndCallback?.Invoke();
						callback.ShowSaveCheckpoint?.Invoke();
						
						// Reset skipmode
						if (function.IsSkip?.Invoke() ?? false) {
							Utility.SetGameSpeed(1);
						}
						break;
					}
					case GotoCommand go: {
						ExecuteGotoCommand(go);
						break;
					}
					case GotoWithConditionCommand go: {
						ExecuteGotoWithConditionCommand(go);
						break;
					}
				}
			}
			else if (commandBuffer.Count == 0) {
				callback.BufferEmpty?.Invoke();
			}

			yield return new WaitForEndOfFrame();
		}
	}
	
	private void ExecuteGotoCommand(GotoCommand go) {
		Goto(go.label);
	}

	private void ExecuteGotoWithConditionCommand(GotoWithConditionCommand go) {
		Goto(go.GetLabel());
	}

	/// <summary>
	/// After preloading, the label's commands replace the whole buffer, dropping anything still
	/// queued; since this happens in the completion action, queued commands may keep playing until
	/// then. An empty result leaves the buffer untouched.
	/// </summary>
	private void Goto(string label) {
		ICommand[] newCommands = LocalStoryHelper.GetCommandUntilAskFromLabel(label);

		if (newCommands.Length > 0) {
			function.PreloadResourceFunc((newCommands).ToList(), () => {
				commandBuffer.Clear();
				commandBuffer.AddRange(newCommands);
			}, _ => { });
		}
	}

	/// <summary>
	/// Returns the input unchanged; 1.5 seconds stays 1.5.
	/// </summary>
	private float GetCalcuratedDelayTime(float originDelayTime) {
		return originDelayTime;
	}
}
