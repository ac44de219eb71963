/*
 * Keeps a per-room chat history on the client and exchanges messages with the server's
 * chatpost.php endpoint. conectar asks to join each room in salasActivas that is not yet known,
 * chatConnectCallback parses the JSON backlog each join returns, and receiveUpdate adds pushed
 * messages one at a time. Both paths reduce a server room id to a local key and store messages
 * through insertMessageStack, which caps each room's list. nombresSalasReales keeps the full
 * server id per key so sendMessage can address the room. A delayed flag tracks whether the chat
 * panel is open.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Chat : MonoBehaviour
{
    public delegate void ChatConnected_Delegate();

    /// <summary>
    /// Maps the local room key (server id cut at its first "-") to the full server id, which
    /// sendMessage needs and receiveUpdate searches in reverse.
    /// </summary>
    public Dictionary<string, string> nombresSalasReales; //Guardamos el nombre real de la sala por cada lo del mercado que creo en su momento:
    /// <summary>
    /// Static and shared by every Chat instance; EquipoData overwrites index 2 with a
    /// "bliga_&lt;categoria&gt;_&lt;grupo&gt;" name, so conectar joins whatever value it holds at
    /// call time.
    /// </summary>
    public static string[] salasActivas = new string[]{ "general", "mercado", "liga" };
    /// <summary>
    /// Local room key to its messages, oldest first; a room only receives messages once its key has
    /// been added here.
    /// </summary>
    public Dictionary<string, List<Message> > salas;

    private bool pestanyasOpen = false;

    public class Message
    {
        public string text;
        public long user_id;
        public string user;
        /// <summary>
        /// Stamped with the game clock at construction, so getPassedTime measures age from when the
        /// client built the message, not from when it was sent.
        /// </summary>
        DateTime time;

        public Message(string t, long iu, string u)
        {
            text = UserConnection.DecodeHtmlChars(t);
            user_id = iu;
            user = UserConnection.DecodeHtmlChars(u);
            time = App.sbt.getTimeNow();
        }

        public int getPassedTime()
        {
            // Truncated to whole seconds, e.g. 90.7 s elapsed gives 90.
            return (int)(App.sbt.getTimeNow() - time).TotalSeconds;
        }

        public void log()
        {
            Slog.Log("Chat message from " + user + " (" + user_id + ") " + App.formatPastTime(getPassedTime()) + "\n" + text);
        }

    }

    // Use this for initialization
    void Start()
    {
        // Both dictionaries are null until Start runs, so conectar, the callbacks and sendMessage
        // must not be called earlier.
        salas = new Dictionary<string, List<Message> >();
        nombresSalasReales = new Dictionary<string, string>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Set by conectar and invoked after every successful join response, so it can fire once per
    /// room requested.
    /// </summary>
    private ChatConnected_Delegate OnChatConnected = null;

    public void conectar(ChatConnected_Delegate _callback)
    {
        OnChatConnected = _callback;
        foreach(string sala in salasActivas)
        {
            // Rooms already present are skipped, so calling conectar again only joins rooms that
            // are still missing; each request gets its own callback.
            if(salas.ContainsKey(sala) == false)
            {
                App.connection.getUrl(UserConnection.StrikerUrl + "chatpost.php?tipo=entra&id_sala=" + sala, new UserConnection.GeneralCallback(chatConnectCallback));
            }
        }
    }

    public void chatConnectCallback(string data, bool success)
    {
        if(success && !String.IsNullOrEmpty(data))
        {
            try
            {
                                // True only for the first entry of the response, so only that
                                // entry's room is registered below.
                                bool obtieneSalas = true;

                                ArrayList dataArr = (ArrayList)MiniJSON.jsonDecode(data);
                                foreach(Hashtable ht in dataArr)
                                {
                                    string msg_text = (string)ht["mensaje"];
                                    Hashtable user = (Hashtable)ht["usuario"];
                                    long msg_user_id = Int64.Parse((string)user["id"]);
                                    string msg_user = (string)user["alias"];
                                    Hashtable roomHash = (Hashtable)ht["sala"];
                                    string room_id = (string)roomHash["id"];
                                    string room = room_id;
                
                                    // Example: a server id "general-3" becomes the key "general",
                                    // while "general-3" is kept as the real name.
                                    if(room.Contains("-")) {
                                        room = room.Substring(0, room.IndexOf("-"));
                                    }

                                    if (obtieneSalas) {
                    
                                        //creamos todas las salas y sus nombres reales:
                                        if(!salas.ContainsKey(room)) {
                                            salas[room] = new List<Message>();
                                            // Add throws if the key is already in
                                            // nombresSalasReales without being in salas; the catch
                                            // below then swallows the rest of the response.
                                            nombresSalasReales.Add(room, room_id);
                                        }

                                        obtieneSalas = false; //para que no itere todo el rato.
                                    }

                                    // Entries with empty text still count for room registration
                                    // but add no message.
                                    if (!string.IsNullOrEmpty(msg_text))
                                    {
                                        Message newmsg = new Message(msg_text, msg_user_id, msg_user);
                                        // Messages whose room key was never registered are dropped
                                        // silently by insertMessageStack.
                                        insertMessageStack(newmsg, room);
                                    }
                                }

                // Runs even when the array was empty, but not when parsing threw, since the
                // exception skips to the catch.
                if (OnChatConnected != null)
                    OnChatConnected();
            }
            catch(Exception e)
            {
                Debug.Log(e.Message + e.StackTrace);
            }
        }
    }

    public void desconectar()
    {
    }

    public void sendMessage(string text, string sala)
    {
        if (!string.IsNullOrEmpty(text)) {
            // Indexing nombresSalasReales throws KeyNotFoundException if sala has not been
            // registered by a join response or a pushed update; no callback is passed, so the
            // reply is not read.
            App.connection.getUrl(UserConnection.StrikerUrl + "chatpost.php?tipo=msg&m=" + WWW.EscapeURL(text) + "&id_sala=" + nombresSalasReales[sala], null);
        }
    }

    public void receiveUpdate(Hashtable json)
    {
        try{
            string tipo = (string)json["tipo"];
            // Only "msg" updates are handled; any other tipo is ignored.
            if(tipo == "msg") {
                Hashtable roomHash = (Hashtable)json["sala"];
                string room_id = (string)roomHash["id"];
                Debug.Log("sala_id " + room_id);
                string room = room_id;
                
                if(room.Contains("-")) {
                    room = room.Substring(0, room.IndexOf("-"));
                }

                // Unlike the join path, a pushed message registers its room on the fly, so rooms
                // can appear here without conectar.
                if(!salas.ContainsKey(room)) {
                    salas.Add(room, new List<Message>());
                }

                if(!nombresSalasReales.ContainsKey(room)) {
                    nombresSalasReales.Add(room, room_id);
                }

                if(nombresSalasReales.ContainsKey(room)) {
                    Debug.Log("nombresSalasReales " + nombresSalasReales[room]);
                    string msg_text = (string)json["mensaje"];
                    Hashtable user = (Hashtable)json["usuario"];
                    long msg_user_id = Int64.Parse((string)user["id"]);
                    string msg_user = (string)user["alias"];
                
                
                    Chat.Message newmsg = new Chat.Message(msg_text, msg_user_id, msg_user);

                    // Reverse lookup from the full server id to the local key. If the key was
                    // first registered with another id, e.g. "general-3", and this message carries
                    // "general-4", no key matches, sala stays empty and the message is discarded.
                    string sala = string.Empty;
                    foreach(string clave in nombresSalasReales.Keys) {
                        if(nombresSalasReales[clave] == room_id) {
                            sala = clave;
                        }
                    }
                    
                    // If the key matches the room the chat GUI is showing, the list is redrawn
                    // below.
                    insertMessageStack(newmsg, sala);
                    
                    //actualiza el chat si estuviera mostrandolo.
                    if(sala == ((GUIControllerChat)App.main.guiChat.gui_controller).chatType) {
                        ((GUIControllerChat)App.main.guiChat.gui_controller).FillChatList();
                    }
                }
            }
        }catch(Exception e){
            Slog.Log(e.Message);
            Slog.Log(e.StackTrace);
        }
    }

    /// <summary>
    /// Appends to the room's list and trims the oldest entry; an unknown room name is ignored
    /// rather than created.
    /// </summary>
    public void insertMessageStack(Message cm, string sala) {
        if (salas.ContainsKey(sala)) {
            List<Message> stack = salas[sala];
            stack.Add(cm);
            // Example with the limit at 100: the 101st message makes the count 101, so index 0 is
            // removed and 100 remain.
            if (stack.Count > MAX_CHAT_BACKLOG)
                stack.RemoveAt(0);
        }
    }

    /// <summary>
    /// Only one entry is removed per insert, so lowering this value at runtime does not shrink
    /// existing lists at once.
    /// </summary>
    public int MAX_CHAT_BACKLOG = 100;

        
    ////////////////////////////////////
    //Funciones de la cortina de chat //
    ////////////////////////////////////
    
    public bool IsChatOpen { get { return pestanyasOpen; } }
    
    //para evitar el bug de tocar dos veces el boton de cierre.
    public void SetPestanyasActive(bool b)
    {
        // Invoke looks the method up by name string, so renaming either private method below
        // silently stops the flag from changing; IsChatOpen lags the request by 0.3 s.
        Invoke((b ? "PestanyasActive_ON_Delayed" : "PestanyasActive_OFF_Delayed"), 0.3f);
    }
    private void PestanyasActive_ON_Delayed()
    {
        pestanyasOpen = true;
    }
    private void PestanyasActive_OFF_Delayed()
    {
        pestanyasOpen = false;
    }
}
