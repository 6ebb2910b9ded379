using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Message with one OK button. A message shown while another is open waits for it, so every
/// callback runs once, after its own message closes.
/// </summary>
public class MessageWindow : MonoBehaviour
{
    private class Message
    {
        public string text;
        public GeneralCallback callback;
    }

    [SerializeField]
    private PopupWindow popupWindow;

    [SerializeField]
    private TMP_Text textMessage;

    private List<Message> messages = new List<Message>();
    private bool isClosing = false;

    public void Show(string message, GeneralCallback callback_ = null)
    {
        messages.Add(new Message { text = message, callback = callback_ });
        if (messages.Count == 1)
        {
            ShowFirst();
        }
    }

    private void ShowFirst()
    {
        popupWindow.SetHidden();
        textMessage.text = messages[0].text;

        gameObject.SetActive(true);
        popupWindow.Show();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnOk()
    {
        if (isClosing || messages.Count == 0) return;

        SoundManager.PlayPushButtonSE();
        isClosing = true;
        popupWindow.Hide(delegate {
            isClosing = false;
            Message message = messages[0];
            messages.RemoveAt(0);
            Hide();
            if (message.callback != null)
            {
                message.callback();
            }
            // A callback that showed a new message has already opened it.
            if (messages.Count > 0 && !gameObject.activeSelf)
            {
                ShowFirst();
            }
        });
    }
}
