/*
 * Holds one pending request for UserConnection: a URL plus an optional form and one of several
 * result handlers, chosen by which constructor is used.
 */
using UnityEngine;

public class ConnectionRow
{
    public string url;
    public WWWForm form;
    public UserConnection.GeneralCallback callback;
    public UserConnection.ImageFetchCallback imgback;
    public BravinexGUI.GUIObject guiobject;
    public BravinexGUI.GUIObjectData arraydata;
    
    public ConnectionRow(string u) {
        url = u;
    }
    
    public ConnectionRow(string u, UserConnection.GeneralCallback c) {
        url = u; callback = c;
    }

    public ConnectionRow(string u, BravinexGUI.GUIObject o) {
        url = u; guiobject = o;
    }
    
    public ConnectionRow(string u, BravinexGUI.GUIObjectData od) {
        url = u; arraydata = od;
    }
    
    public ConnectionRow(string u, UserConnection.ImageFetchCallback back) {
        url = u; imgback = back;
    }

    /// <summary>
    /// The only constructor that sets a form; every other constructor sets just url and at most one
    /// handler, leaving the rest null.
    /// </summary>
    public ConnectionRow(string u, WWWForm f, UserConnection.GeneralCallback c)
    {
        url = u; callback = c; form = f;
    }
}
