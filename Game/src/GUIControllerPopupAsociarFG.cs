/*
 * Popup that links a Facebook or Google account to the mobile account. CustomUpdate polls every
 * frame: as soon as either id is non-empty, it posts the three ids to asociarMobile.php and closes
 * the popup without waiting for the reply. Until then it re-reads the Google player id at most
 * every half second. The buttons only start a sign-in, and the poll is what reacts once an id is
 * set.
 */
using UnityEngine;
using Facebook;

public class GUIControllerPopupAsociarFG : BravinexGUIController
{
    public override void CustomStart()
    {
    }

    public override void CustomUpdate()
    {
        // Si existe la cuenta de Facebook o de Google, asociarla con la cuenta móvil
        if(!string.IsNullOrEmpty(App.connection.userFacebook) || !string.IsNullOrEmpty(App.connection.userGoogle))
        {
            App.screen.showLoading();
            WWWForm loginBD = new WWWForm();
            loginBD.AddField("accion", "ok");
            loginBD.AddField("fid", App.connection.userFacebook);
            loginBD.AddField("gid", App.connection.userGoogle);
            loginBD.AddField("mid", App.connection.userMobile);
            App.connection.postUrl(UserConnection.StrikerUrl + "asociarMobile.php", loginBD, delegate(string data, bool success)
            {
                App.screen.hideLoading();
                if (success == true)
                {
                    // Only a successful reply of exactly "1" shows the retry error; any other
                    // reply, or a failure, just hides the loading screen.
                    if (data == "1")
                    {
                        App.showNoConnectionErrorRetryCallback();
                    }
                }
            });
            // Runs right after the request is queued, so all popups close before the reply
            // arrives.
            this.goBack();
        }
        else if(string.IsNullOrEmpty(App.connection.userGoogle) && lastGoogleUpdate + 0.5f < Time.timeSinceLevelLoad)
        {
            // comprobar userid en android
            if(!string.IsNullOrEmpty(mobileIntegration.getPlayerId()))
            {
                App.connection.userGoogle = mobileIntegration.getPlayerId();
            }
            lastGoogleUpdate = Time.timeSinceLevelLoad;
        }
    }

    /// <summary>
    /// Starts at 0, so the first Google id check happens once level time passes 0.5 seconds; each
    /// check then pushes the next one 0.5 seconds later.
    /// </summary>
    private float lastGoogleUpdate;
    public override void OnClickListener(string gameobj, string element, int index, int player)
    {
        if (gameobj == "load")
        {
        }
        if (element == "btn_facebook")
        {
            connectFacebook();
        }
        else if (element == "btn_google")
        {
            connectGoogle();
        }
        else if (element == "btn_cancel" || element == "btn_close")
        {
            goBack();
        }
    }
    private void connectGoogle()
    {
        if(!mobileIntegration.isLoggedGames())
        {
            mobileIntegration.signInGames();
        }
    }

    private void connectFacebook()
    {
        // Login starts only when no Facebook user id is set yet.
        if(FB.UserId == string.Empty)
        {
            FacebookCore.GetInstance().Login();
        }
    }

    public override void goBack()
    {
        App.screen.closePopups();
    }
}
