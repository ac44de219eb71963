/*
 * Handles the login screen. It copies what the user types in the alias field into a display
 * element, polls for a completed game-services sign-in, and routes button clicks to registration
 * or social sign-in steps on App.connection. goodAlias holds the last typed alias and is what the
 * Entrar button sends to registration. showError and hideError toggle the error text and its close
 * button together.
 */
using UnityEngine;
using BravinexGUIImage;

public class GUIControllerLogin : BravinexGUIController
{
    public const int STATE_SOCIALS = 0;
    public const int STATE_REGULAR = 1;
    private int state;
    /// <summary>
    /// Set once the game-services sign-in is seen, so the detection and the saving in CustomUpdate
    /// run only one time.
    /// </summary>
    private bool was_online;
    private string prevTextAlias = string.Empty;
    private string goodAlias = string.Empty;

    public override void CustomStart()
    {
        // Both alias copies start from the field's current text, so CustomUpdate reacts only to
        // later edits.
        prevTextAlias = App.main.guiLogin.FindElement("alias_field").text;
        goodAlias = App.main.guiLogin.FindElement("alias_field").text;
        // Runs only after the fake tutorial and while no error is shown. It starts an alias
        // request for the first social account with an id while the user is not logged in and has
        // no alias, checking Facebook, then Google, then the mobile id.
        if (App.tutorialFakefinished && !App.main.guiLogin.FindElement("error_text").visible) {
            if (!App.connection.logged && !string.IsNullOrEmpty(App.connection.userFacebook) && string.IsNullOrEmpty(App.connection.userAlias)) {
                Slog.Log("tutorialFinished and login with:" + App.connection.userFacebook + " and name: " + App.connection.userFacebookAlias);
                App.screen.startAliasRequest(App.connection.userFacebookAlias);
            } else if (!App.connection.logged && !string.IsNullOrEmpty(App.connection.userGoogle) && string.IsNullOrEmpty(App.connection.userAlias)) {
                Slog.Log("tutorialFinished and login with:" + App.connection.userGoogle + " and name: " + App.connection.userGoogleAlias);
                App.screen.startAliasRequest(App.connection.userGoogleAlias);
            } else if (!App.connection.logged && !string.IsNullOrEmpty(App.connection.userMobile) && string.IsNullOrEmpty(App.connection.userAlias)) {
                Slog.Log("tutorialFinished and login with:" + App.connection.userMobile + " and name: " + App.connection.userMobileAlias);
                App.screen.startAliasRequest(App.connection.userMobileAlias);
            }
        }
    }

    public override void CustomUpdate()
    {
        // Polls every frame until the game-services sign-in succeeds. It then advances the social
        // flow and stores the player id and the cleaned display name in memory and in encrypted
        // prefs.
        if (!this.was_online) {
            if (mobileIntegration.isLoggedGames()) {
                App.connection.socialNextStep();
                this.was_online = true;
                App.connection.userGoogle = mobileIntegration.getPlayerId();
                PlayerPrefsEncrypted.SetString("userGoogle", App.connection.userGoogle);
                App.connection.userGoogleAlias = App.cleanString(mobileIntegration.getShowNameGame());
                PlayerPrefsEncrypted.SetString("userGoogleAlias", App.connection.userGoogleAlias);
            }
        }
        // Compares with the previous text so that the display update and layout recalculation run
        // only when the field changes.
        if (prevTextAlias != App.main.guiLogin.FindElement("alias_field").text)
        {
            App.main.guiLogin.FindElement("alias_bg").setFullText(App.main.guiLogin.FindElement("alias_field").text);
            prevTextAlias = App.main.guiLogin.FindElement("alias_field").text;
            goodAlias = prevTextAlias;
            App.main.guiLogin.Recalculate();
        }
    }

    public override void OnClickListener(string gameobj, string element, int index, int player)
    {
        Slog.Log("GUI : " + element);
        if (gameobj == "load") {
            return;
        }
        if (element == "Btn_tutorial") {
            App.connection.socialNextStep();
            App.sound.playSound("click");
        } else if (element == "Btn_Entrar") {
            // Registration order is Facebook, then Google, then the mobile id, which is used only
            // once finLoginSocial is set, and each sends goodAlias. If none of them apply, the
            // next step depends on the tutorial flags.
            if (!string.IsNullOrEmpty(App.connection.userFacebook)) {
                App.connection.sendRegisterFacebook(this.goodAlias);
            } else if (!string.IsNullOrEmpty(App.connection.userGoogle)) {
                App.connection.sendRegisterGoogle(this.goodAlias);
            } else if (!string.IsNullOrEmpty(App.connection.userMobile) && App.connection.finLoginSocial) {
                App.connection.sendRegisterMobile(this.goodAlias);
            } else if (App.tutorialFakefinished || !App.TUTORIAL_SALE_AL_PRINCIPIO) {
                // Creates a fake alias and a unique mobile id, saves them to encrypted prefs and
                // advances the social flow.
                App.connection.userMobileAlias = App.connection.getAliasFake();
                App.connection.userMobile = App.connection.getUniqueMobileID();
                PlayerPrefsEncrypted.SetString("userMobileAlias", App.connection.userMobileAlias);
                PlayerPrefsEncrypted.SetString("userMobile", App.connection.userMobile);
                App.connection.socialNextStep();
            } else if (App.TUTORIAL_SALE_AL_PRINCIPIO) {
                Application.LoadLevel("tutorial");
            }
            App.sound.playSound("click");
        } else if (element == "Btn_Facebook") {
            // Does nothing when no Facebook core instance exists. An empty FB.UserId means nobody
            // is logged in yet, so Login is started; otherwise the flow advances.
            if (FacebookCore.GetInstance() == null) {
                return;
            }
            Slog.Log("facebook signin");
            if (FB.UserId == string.Empty) {
                FacebookCore.GetInstance().Login();
            } else {
                App.connection.socialNextStep();
            }
            App.sound.playSound("click");
        } else if (element == "Btn_Google") {
            Slog.Log("google signin");
            // Same pattern for game services: sign in first, or advance when already signed in.
            if (!mobileIntegration.isLoggedGames()) {
                mobileIntegration.signInGames();
            } else {
                App.connection.socialNextStep();
            }
            App.sound.playSound("click");
        } else if (element == "error_close")
        {
            this.hideError();
            App.sound.playSound("click");
        } else if (element == "Btn_LocalORemoto")
        {
            BravinexGUI.GUIObject button = App.main.guiLogin.FindElement(element);
            // Passes the button and the negated isLocal so that each click switches between the
            // local and remote connection.
            App.connection.changeLocalToRemote(button, !App.connection.isLocal);
            App.sound.playSound("click");
        } else if (element == "Btn_contacto")
        {
            // Opens the contact page in the external browser.
            Application.OpenURL("http://e2.game.example/contacto.php");
        }
    }

    public override void goBack()
    {
    }



    /// <summary>
    /// Also makes error_text visible, which stops CustomStart from starting an automatic alias
    /// request.
    /// </summary>
    public void showError(string error)
    {
        App.main.guiLogin.FindElement("error_close").visible = true;
        App.main.guiLogin.FindElement("error_text").visible = true;
        App.main.guiLogin.FindElement("error_text").setText(error);
    }

    public void hideError()
    {
        App.main.guiLogin.FindElement("error_close").visible = false;
        App.main.guiLogin.FindElement("error_text").visible = false;
    }
}
