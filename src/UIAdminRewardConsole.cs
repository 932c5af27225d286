/*
 * Sends admin reward commands to the server for one or more users. Setup wires the input fields
 * and the submit button, and UpdateDialogs keeps the button usable only while every field has
 * text. A submit turns the form into one text command per parsed user ID. Setup must run before
 * the form is used, since nothing else registers the listeners.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIAdminRewardConsole : UICloseable
{
    [Header("Admin Reward Console Components")]
    [SerializeField]
    private TMP_Dropdown _commandDropdown;
    [SerializeField]
    private TMP_InputField _storyIdInput;
    [SerializeField]
    private TMP_InputField _rewardAmountInput;
    [SerializeField]
    private InputField _userIdsInput;
    [SerializeField]
    private ButtonManager _submitBtn;
    [SerializeField]
    private TMP_Text _noticeText;

    /// <summary>
    /// Indexed by the dropdown's value, so the dropdown's options must list these two commands in
    /// this order; any other index throws.
    /// </summary>
    private readonly string[] commands = { "give_ticket_story", "give_diamond_story" };

    public void Setup()
    {
        if (_userIdsInput)
        {
            _userIdsInput.onValueChanged.AddListener(
                (val) =>
                {
                    // Each match is replaced with a comma and the result is written back to the
                    // field, so the field reads as a comma-separated list.
                    var regex = new Regex("\\r[\\\\n ]");
                    val = regex.Replace(val, ",");
                    _userIdsInput.text = val;
                }
            );
        }
        if (_submitBtn)
        {
            _submitBtn.AddAndReplaceListener(
                () =>
                {
                    var cmd = commands[_commandDropdown.value];
                    // A story ID that fails to parse becomes 0 and is still sent; the reward
                    // amount below is sent as raw text without parsing.
                    uint.TryParse(_storyIdInput.text, out var storyId);
                    List<uint> userIds = new List<uint>();
                    // Splitting on space, newline and comma leaves empty and non-numeric tokens,
                    // which TryParse drops: "12, 34\nab" gives 12 and 34. If none parse, no
                    // command goes out, but the field is still cleared and the notice is still
                    // shown.
                    foreach (var s in _userIdsInput.text.Split(new char[] { ' ', '\n', ',' }))
                    {
                        if (uint.TryParse(s, out var uid))
                        {
                            userIds.Add(uid);
                        }
                    }
                    foreach (var uid in userIds)
                    {
                        // One command per user, for example "give_ticket_story 5 100 12".
                        NetworkHelper.SendGmCmd($"{cmd} {storyId} {_rewardAmountInput.text} {uid}");
                    }
                    // Clearing raises the field's change event, which runs UpdateDialogs and
                    // blanks the notice, so the success notice has to be set after this.
                    ClearUserIdInput();
                    if (_noticeText)
                    {
                        _noticeText.text = "ส่งข้อมูลให้ Server เรียบร้อย";
                        _noticeText.color = Color.green;
                    }
                    Canvas.ForceUpdateCanvases();
                }
            );
        }
        if (_rewardAmountInput)
        {
            _rewardAmountInput.onValueChanged.AddListener((_) => { UpdateDialogs(); });
        }
        if (_storyIdInput)
        {
            _storyIdInput.onValueChanged.AddListener((_) => { UpdateDialogs(); });
        }
        if (_userIdsInput)
        {
            _userIdsInput.onValueChanged.AddListener((_) => { UpdateDialogs(); });
        }
        UpdateDialogs();
    }

    private void UpdateDialogs()
    {
        if (_submitBtn)
        {
            _submitBtn.Interatable(
                _storyIdInput &&
                !string.IsNullOrEmpty(_storyIdInput.text) &&
                _rewardAmountInput &&
                !string.IsNullOrEmpty(_rewardAmountInput.text) &&
                _userIdsInput &&
                !string.IsNullOrEmpty(_userIdsInput.text)
            );
        }
        // Any edit clears an earlier success notice.
        if (_noticeText)
        {
            _noticeText.text = "";
            _noticeText.color = Color.black;
        }
    }

    private void ClearUserIdInput()
    {
        if (_userIdsInput)
        {
            _userIdsInput.text = String.Empty;
        }
    }

}
