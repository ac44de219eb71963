/*
 * Drives a Unity UI chat panel. Opening it connects through App.chat and, once connected, fills
 * the list for the current room; closing it hides the panel and disconnects. Messages are drawn
 * into pooled GUIChatBox objects that are reused by index, in reverse list order. Every five
 * seconds each box refreshes its content, and input is capped at 110 characters. chatType is the
 * room key used both for filling the list and for sending.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


public class GUIControllerChat : BravinexGUIController {

    public string chatType;

    // CHAT

    private string textoInputChat;

    public InputField inputField;
    public Text nombre;
    public Button buttonSend;
    public Transform content;

    public GameObject boxPrefab;

    /// <summary>
    /// The pool only grows. Boxes beyond the current message count stay hidden after
    /// clearChatVisuals.
    /// </summary>
    public List<GUIChatBox> boxes;

    /// <summary>
    /// Starts at zero, so the first refresh happens five seconds after the level loads.
    /// </summary>
    private float lastTimeCount;

    public override void CustomStart()
    {
        // Hides the template so it never appears as a message itself.
        boxPrefab.SetActive(false);
    }

    public override void CustomUpdate()
    {

        // Trims the input to its first 110 characters on every frame.
        if (inputField.text.Length > 110)
            inputField.text = inputField.text.Substring(0, 110);

        // For example, with lastTimeCount at 12 the next refresh happens once timeSinceLevelLoad
        // passes 17.
        if (lastTimeCount + 5f < Time.timeSinceLevelLoad )
        {
            updateAllMessages();
            lastTimeCount = Time.timeSinceLevelLoad;
        }
    }

    public void ButtonClosePestanya()
    {
        App.chat.SetPestanyasActive(false);

        cambiarOffsetsPestañas(false);

        App.chat.desconectar();

        Tracker.trackCity ("Botones flotantes", "Chat cerrar", 1);
    }

    public void ButtonOpenPestanya()
    {
        App.chat.SetPestanyasActive(true);
        cambiarOffsetsPestañas(true);

        if (string.IsNullOrEmpty(chatType))
            chatType = "general";

        // The list is filled only in the connect callback, after the rooms are available.
        App.chat.conectar( () => { FillChatList(); });
        Tracker.trackCity ("Botones flotantes", "Chat abrir", 1);
    }

    public void ButtonOpenRoom(string _chatType)
    {
        // Any room name containing "liga" maps to the third entry, salasActivas[2].
        if(_chatType.Contains("liga"))
        {
            chatType = Chat.salasActivas[2];
        }else
        {
            chatType = _chatType;
        }

        FillChatList();
    }

    public void FillChatList()
    {
        // For an unknown room, the available keys are logged and the boxes already on screen are
        // left as they are.
        if (!App.chat.salas.ContainsKey(chatType))
        {
            Debug.LogError("No chat called -> " + chatType);
            foreach (string type in App.chat.salas.Keys)
            {
                Debug.Log(type);
            }
            return;
        }
        clearChatVisuals();
        int count = 0;
        // Walks the list backwards, so with three messages, item 2 goes to box 0, item 1 to box 1,
        // and item 0 to box 2.
        for (int i = App.chat.salas[chatType].Count - 1; i >= 0; --i)
        {
            Chat.Message cm = App.chat.salas[chatType][i];

            GUIChatBox box = GetBoxForIndex(count);
            box.Init(cm);
            count++;
        }
    }

    /// <summary>
    /// Indices are requested in order 0, 1, 2 and so on, so a newly appended box always lands at
    /// position idx.
    /// </summary>
    public GUIChatBox GetBoxForIndex(int idx)
    {
        if (boxes.Count <= idx)
        {
            GameObject newBox = (GameObject)Instantiate(boxPrefab, Vector3.zero, Quaternion.identity);
            // Passing false keeps the prefab's local layout values instead of preserving its world
            // position.
            newBox.transform.SetParent(content, false);
            GUIChatBox box = newBox.GetComponent<GUIChatBox>();
            boxes.Add(box);
            return box;
        }
        return boxes[idx];
    }

    public void ButtonSendChat()
    {
        string text = inputField.text;
        // The field is cleared before sending, and the text is passed on unchanged.
        inputField.text = string.Empty;

        App.chat.sendMessage(text, chatType);
    }

    public override void OnClickListener(string gameobj, string element, int index, int player)
    {
    }

    public override void goBack()
    {
    }

    public void updateAllMessages()
    {
        foreach (GUIChatBox boxy in boxes)
            boxy.UpdateContent();
    }

    public void clearChatVisuals()
    {
        foreach (GUIChatBox boxy in boxes)
            boxy.gameObject.SetActive(false);
    }

    public void notifyMessage(Chat.Message cm)
    {
        Debug.Log("TODO");
    }

    /// <summary>
    /// Only toggles this panel's active state.
    /// </summary>
    private void cambiarOffsetsPestañas(bool open)
    {
        gameObject.SetActive(open);
    }

    public void removeOldestMessage() {
    }

}
