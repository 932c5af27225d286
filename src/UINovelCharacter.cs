/*
 * Places character prefabs into three slot containers, caching one instance per name and act so
 * that it can be reused and moved between slots. SetCharacter fades out the slot's old character,
 * or hands it to a named transition, then activates the new one. It picks the act by Animator
 * state or by enabling the child named for the act, gives each renderer the slot's sorting layer
 * and a fresh material, and then fades the character in or runs the transition. completeCallback
 * fires when that finishes. characterSlotCurrent records which object fills each slot and is
 * created in Awake, which the slot methods rely on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UINovelCharacter : MonoBehaviour {
    /// <summary>
    /// Awake requires exactly this many containers, and FocusSlot checks its slot against it.
    /// </summary>
    private const int MaxCharacterSlot = 3;
    private const float FadeImageTime = 0.5f;

    [SerializeField]
    private Transform[] characterSlotContainer;

    [SerializeField]
    private CharTransition transition;
    [SerializeField]
    private Shader shader;

    private GameObject[] characterSlotCurrent;

    /// <summary>
    /// Indexed by slot: slot 0 uses NovelCharacter1, slot 1 uses NovelCharacter3 and slot 2 uses
    /// NovelCharacter2.
    /// </summary>
    private readonly string[] SortingLayer = new string[]
    {
        "NovelCharacter1",
        "NovelCharacter3",
        "NovelCharacter2",
    };

    private AssetsConfig assetsConfig;
    /// <summary>
    /// Keyed by name and act joined with no separator, for example "Ann" plus "smile" gives
    /// "Annsmile". Entries are never removed here.
    /// </summary>
    private Dictionary<string, GameObject> characterCache = new Dictionary<string, GameObject>();
    public struct SetupParam
    {
        public AssetsConfig AssetsConfig { get; set; }
    }

    public void Setup(SetupParam param) {
        this.assetsConfig = param.AssetsConfig;
    }

    public bool IsHaveCharacter(int slot) {
        if (characterSlotContainer == null || slot < 0 || slot >= characterSlotContainer.Length) {
            return false;
        }

        // Unity's GameObject truth test, so an empty or destroyed occupant reads as false.
        return characterSlotCurrent[slot];
    }

    public void SetCharacter(int slot, string name, GameObject template, Sprite actionSprite, string act, bool haveAnimation, Action completeCallback, string transition = null) {
        if (characterSlotContainer == null || slot < 0 || slot >= characterSlotContainer.Length) {
            completeCallback?.Invoke();
            return;
        }

        // Asking to clear a slot that is already empty just reports completion.
        if (!characterSlotCurrent[slot] && !template) {
            Debug.LogWarningFormat("character slot {0} alreay empty", slot);
            completeCallback?.Invoke();
            return;
        }

        var oldCharacter = characterSlotCurrent[slot];

        if (oldCharacter) {
            // Only without a transition name is the old character faded here. With a name it is
            // handled at the end, together with the new one.
            if (transition == null || transition.Trim() == "") {
                var temp = characterSlotCurrent[slot];
                characterSlotCurrent[slot] = null;
                StartCoroutine(FadeImage(FadeType.Out, FadeImageTime, temp, () => {
                    // The cache can put this same object back into a slot during the fade, so it
                    // is disabled only if no slot holds it any more.
                    if (Array.IndexOf(characterSlotCurrent, temp) < 0) {
                        SafeDisable(temp);
                    }
                    // On removal this fade reports completion; on replacement the new character's
                    // fade-in does.
                    if (!template) {
                        completeCallback?.Invoke();
                    }
                }));
            }
        }

        if (!template) {
            return;
        }

        GameObject character;
        // On a cache hit the object is moved here, and any other slot that pointed at it is
        // cleared so that one object never fills two slots.
        if (!characterCache.TryGetValue(name + act, out character)) {
            character = Instantiate(template, characterSlotContainer[slot]);
            characterCache.Add(name + act, character);
        } else {
            character.transform.SetParent(characterSlotContainer[slot]);
            for (var i = 0; i < characterSlotCurrent.Length; i++) {
                if (i != slot && characterSlotCurrent[i] == character) {
                    characterSlotCurrent[i] = null;
                }
            }
        }

        // Turns the Animator and renderers back on, since DoSafeDisable may have switched them
        // off.
        ReactivateCharacter(character);


        character.name = name + "-" + act;
        characterSlotCurrent[slot] = character;

        if (haveAnimation) {
            var animator = characterSlotCurrent[slot].GetComponent<Animator>();
            if (animator != null) {
                // Animated characters take the act as the name of an Animator state.
                animator.Play(act);
            }
        } else {
            // A new SpriteRenderer child named for the act is added at local position (0, 8.5)
            // each time this path runs with a sprite.
            if (actionSprite != null) {
                var temp = new GameObject();
                temp.transform.SetParent(characterSlotCurrent[slot].transform);
                temp.transform.localPosition = new Vector2(0, 8.5f);
                temp.transform.localScale = Vector2.one;
                temp.name = act;
                var sprite = temp.AddComponent<SpriteRenderer>();
                if (sprite) {
                    sprite.sprite = actionSprite;
                }
            }

            var root = characterSlotCurrent[slot].transform;
            // Only direct children whose name equals act stay active. When one matches, the object
            // itself is renamed to act.
            for (var i = 0; i < root.childCount; i++) {
                var active = root.GetChild(i).name.Equals(act);
                root.GetChild(i).gameObject.SetActive(active);
                if (active) {
                    characterSlotCurrent[slot].name = act;
                }
            }
            // After the loop the object is named act whenever a matching child exists, so target
            // is that child and nothing more runs. Otherwise target is usually not found and
            // callback looks for act once more.
            var target = characterSlotCurrent[slot].transform.Find(characterSlotCurrent[slot].name);
            System.Action callback = () => {
                var current = characterSlotCurrent[slot].transform.Find(act);
                if (current != null) {
                    current.gameObject.SetActive(true);
                    characterSlotCurrent[slot].name = act;
                }
            };
            if (target != null) {
                if (!target.name.Equals(act)) {
                    target.gameObject.SetActive(false);
                    callback?.Invoke();
                }
            } else {
                callback?.Invoke();
            }
        }

        // Every call makes a new Material from the shader for each renderer, with _Distance set to
        // 0 and the slot's sorting layer.
        foreach (var instance in characterSlotCurrent[slot].GetComponentsInChildren<Anima2D.SpriteMeshInstance>(true)) {
            instance.sortingLayerName = SortingLayer[slot].ToString();
            instance.sharedMaterial = new Material(shader);
            instance.sharedMaterial.SetFloat("_Distance", 0);
        }
        foreach (var renderer in characterSlotCurrent[slot].GetComponentsInChildren<SpriteRenderer>(true)) {
            renderer.sortingLayerName = SortingLayer[slot].ToString();
            renderer.sharedMaterial = new Material(shader);
            renderer.sharedMaterial.SetFloat("_Distance", 0);
        }

        // A plain fade-in is used when the slot was empty or no transition was named.
        if (!oldCharacter || transition == null || transition.Trim() == "") {
            StartCoroutine(FadeImage(FadeType.In, FadeImageTime, characterSlotCurrent[slot], () => {
                completeCallback?.Invoke();
            }));
        } else {
            var transitionFunc = VNCharacterTransition.GetTransition(transition);
            // An unknown transition name falls back to a cross-fade. Because template is set on
            // this path, only the fade-in reports completion.
            if (transitionFunc == null) {
                StartCoroutine(FadeImage(FadeType.Out, FadeImageTime, oldCharacter, () => {
                    SafeDisable(oldCharacter);
                    if (!template) {
                        completeCallback?.Invoke();
                    }
                }));
                StartCoroutine(FadeImage(FadeType.In, FadeImageTime, characterSlotCurrent[slot], () => {
                    completeCallback?.Invoke();
                }));
            } else {
                // A named transition gets both objects and alone decides when completion is
                // reported.
                StartCoroutine(transitionFunc(oldCharacter, characterSlotCurrent[slot], () => {
                    completeCallback?.Invoke();
                }));
            }
        }
    }

    private void SafeDisable(GameObject obj) {
        StartCoroutine(DoSafeDisable(obj));
    }

    /// <summary>
    /// The Animator stops at once, but the renderers and the object are switched off only after two
    /// end-of-frame waits.
    /// </summary>
    private IEnumerator DoSafeDisable(GameObject obj) {
        var animator = obj.GetComponent<Animator>();
        if (animator) {
            animator.enabled = false;
        }

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        foreach (var meshInstane in obj.GetComponentsInChildren<Anima2D.SpriteMeshInstance>()) {
            meshInstane.enabled = false;
        }
        foreach (var renderer in obj.GetComponentsInChildren<SpriteRenderer>()) {
            renderer.enabled = false;
        }

        obj.SetActive(false);
    }

    private void ReactivateCharacter(GameObject obj) {
        var animator = obj.GetComponent<Animator>();
        if (animator) {
            animator.enabled = true;
        }
        foreach (var meshInstane in obj.GetComponentsInChildren<Anima2D.SpriteMeshInstance>()) {
            meshInstane.enabled = true;
        }
        foreach (var renderer in obj.GetComponentsInChildren<SpriteRenderer>()) {
            renderer.enabled = true;
        }
        obj.SetActive(true);
    }

    public void RemoveCharacter(int slot, Action completeCallback) {
        // A null template with an empty name and act takes the removal path of SetCharacter.
        SetCharacter(slot, "", null, null, "",false, completeCallback);
    }

    /// <summary>
    /// Checked against MaxCharacterSlot rather than the containers, and the transition gets no
    /// callback.
    /// </summary>
    public void FocusSlot(int slot) {
        if (slot < 0 || slot >= MaxCharacterSlot) {
            return;
        }

        if (transition) {
            transition.Move(slot, null);
        }
    }

    public void DoActionSlot(int slot, Action<GameObject> action) {
        if (characterSlotContainer == null || slot < 0 || slot >= characterSlotContainer.Length || !characterSlotCurrent[slot]) {
            return;
        }

        // The action receives the parent of the slot's container, not the character itself.
        action?.Invoke(characterSlotContainer[slot].parent.gameObject);
    }

    private enum FadeType {
        In,
        Out,
    }
    /// <summary>
    /// Alpha changes linearly with elapsed time, and the counter is clamped so the last step lands
    /// exactly on 1 or 0. With time 0.5 and frames of 0.2, t runs 0.4, 0.8, 1.0. Renderers are
    /// looked up each frame and inactive children are skipped.
    /// </summary>
    private IEnumerator FadeImage(FadeType fade, float time, GameObject obj, Action action = null) {
        var counter = 0f;
        while (counter < time) {
            float alpha = 0;
            counter += Time.deltaTime;
            if (counter > time) {
                counter = time;
            }
            var t = counter / time;

            switch (fade) {
                case FadeType.In:
                    alpha = t;
                    break;
                case FadeType.Out:
                    alpha = 1f - t;
                    break;
            }

            foreach (var instance in obj.GetComponentsInChildren<Anima2D.SpriteMeshInstance>()) {
                instance.color = new Color(instance.color.r, instance.color.g, instance.color.b, alpha);
            }
            foreach (var renderer in obj.GetComponentsInChildren<SpriteRenderer>()) {
                renderer.color = new Color(renderer.color.r, renderer.color.g, renderer.color.b, alpha);
            }
            yield return new WaitForEndOfFrame();
        }
        action?.Invoke();
    }

    private void Awake() {
        // With no containers characterSlotCurrent stays null, and the guarded public methods
        // return early.
        if (characterSlotContainer == null) {
            return;
        }

        if (characterSlotContainer.Length != MaxCharacterSlot) {
            throw new Exception(string.Format("characterSlotContainer size must be {0}", MaxCharacterSlot));
        }

        characterSlotCurrent = new GameObject[characterSlotContainer.Length];
    }
}
