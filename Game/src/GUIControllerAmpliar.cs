/*
 * Shows the panel that builds or upgrades one building, and sends that build request to the
 * server. ampliarEdificio has to run first: it stores the building, fills in the current-level and
 * next-level elements, picks the first builder that is not busy, and shows the panel. A click on
 * btn_ampliar or btn_ampliar_balones runs acceptaAmpliacio. That method either sends the build
 * request straight away or first pays for the builder. sendAmpliacioncallback then copies the
 * server's values into the stored building and refreshes it. The edificio and constructor fields
 * carry state from the panel setup to the click and its callbacks.
 */
using System;
using System.Collections;
using UnityEngine;

public class GUIControllerAmpliar : BravinexGUIController
{
	public BravinexGUI gui;
	public GameObject guiEdificio;
	public Main mainController;

	/// <summary>
	/// Set by ampliarEdificio and read by every later click and callback, so a click before that
	/// call would dereference null.
	/// </summary>
	private Edifici edificio;
	/// <summary>
	/// Chosen by seleccionarConstructor each time the panel opens; it is null when every builder is
	/// en_obras.
	/// </summary>
	private Constructor constructor;

	public override void CustomStart()
	{
	}

	public override void CustomUpdate()
	{
	}

	public override void OnClickListener(string gameobj, string element, int index, int player)
	{
		if (gameobj == "load")
		{
		}
		else if (element == "btn_close")
		{
			// Records real time rather than scaled time, so the stored value is not affected by
			// Time.timeScale.
			App.main.guiStore.GetComponent<GUIControllerStore>().lastCloseButtonTime = Time.realtimeSinceStartup;
			goBack();
		}
		else if (element.Contains("btn_ampliar"))
		{
			App.screen.showGUI(ScreenManager.guiStadium);
			App.sound.playSound("click");
			acceptaAmpliacio();
		}
	}

	/// <summary>
	/// Builder 1 goes straight to the build request. A higher builder is first paid with premium
	/// currency under the key CONSTRUCTOR plus (numero - 1), and the build request is sent only if
	/// that purchase succeeds. With no free builder seleccionarConstructor disables the button, as
	/// nothing could be requested.
	/// </summary>
	public void acceptaAmpliacio()
	{
		App.screen.showLoading();

		if (constructor != null) {
			if (constructor.numero > 1)
			{
				// The key is offset by one from the builder number: builder 2 pays under
				// CONSTRUCTOR1 and builder 3 under CONSTRUCTOR2. This is the same offset that
				// seleccionarConstructor uses to index coste_constructor.
				App.store.gastaOros("CONSTRUCTOR" + (constructor.numero - 1), string.Empty, 0, string.Empty, 0, sendAmpliacionOroscallback);
			}
			else
			{
				string urlString = UserConnection.StrikerUrl + "home_acciones.php?acc=build&t=" + edificio.tipo + "&c=" + constructor.numero;
				App.connection.getUrl(urlString, sendAmpliacioncallback);
			}
		}
	
		// This tracking call runs whether or not a request was sent.
		Tracker.trackCity (edificio.nombre, "Confirmar ampliacion", 1);
	}

	/// <summary>
	/// Runs after the premium purchase. On success it sends the same request as the builder-1 path.
	/// On failure it only hides the loading screen opened by acceptaAmpliacio.
	/// </summary>
	public void sendAmpliacionOroscallback(string data, bool success)
	{
		if (success)
		{
			string urlString = UserConnection.StrikerUrl + "home_acciones.php?acc=build&t=" + edificio.tipo + "&c=" + constructor.numero;
			App.connection.getUrl(urlString, sendAmpliacioncallback);
		}
		else
		{
			App.screen.hideLoading();
		}
	}

	/// <summary>
	/// A transport failure shows a connection popup. A positive error field shows the server's
	/// message and returns to this panel. Otherwise the building is updated. The loading screen is
	/// hidden in every case.
	/// </summary>
	public void sendAmpliacioncallback(string data, bool success)
	{
		if (!success)
		{
			App.main.createInfoPopup("ALERT", "CONNECTION_ERROR");
		}
		else
		{
			Hashtable h = (Hashtable)MiniJSON.jsonDecode(data);
			// MiniJSON decodes numbers as double, which is why the value is cast to double before
			// the comparison.
			if ((double)h["error"] > 0.0)
			{
				App.screen.showPopup("ALERT", UserConnection.DecodeHtmlChars((string)h["msg"]), ScreenManager.guiAmpliar);
			}
			else
			{
				edificio.mostrarPolvo();

				// The notification delay uses tiempo_next before it is overwritten below, so it is
				// the time of the level just started. For example, 90 seconds becomes 90000 ms.
				mobileIntegration.createNotification(LocaleManager.getLiteral(edificio.nombre.ToUpper()+"_FINALIZADO"),LocaleManager.getLiteral(edificio.nombre.ToUpper()+"_FINALIZADO_TEXTO"),(int)edificio.tiempo_next*1000,edificio.nombre.ToUpper()+"_FINALIZADO");

				edificio.precio_next = (double)h["precio_next"];
				edificio.tiempo_next = (double)h["tiempo_next"];
				edificio.fin_construccion = (double)h["fin_construccion"];
				// The server sends the builder as a string, so it is parsed here, while the other
				// fields arrive as doubles.
				edificio.constructor = int.Parse((string)h["constructor"]);
				edificio.build_total = (double)h["build_total"];
				edificio.balones_agilizar = (int)((double)h["balones_agilizar"]);

				// The display is refreshed only after all server fields have been copied.
				edificio.updateDisplay();
			}
		}
		App.screen.hideLoading();
	}

	public void cancelaAmpliacio()
	{
		App.screen.showGUI(ScreenManager.guiEdificio);
		App.sound.playSound("back");
	}

	public override void goBack()
	{
		App.screen.showGUI(ScreenManager.guiEdificio);
		App.sound.playSound("back");
	}

	public void ampliarEdificio(Edifici thisedificio)
	{
		App.sound.playSound("popup_ampliar");
		edificio = thisedificio;

		// Level 0 means the building does not exist yet, so the main button reads CONSTRUIR
		// instead of AMPLIAR.
		if (edificio.nivel == 0)
		{
			gui.FindElement("btn_ampliar").setText("CONSTRUIR");
            gui.FindElement("btn_ampliar_balones").setText("CONSTRUIR");
		}
		else
		{
			gui.FindElement("btn_ampliar").setText("AMPLIAR");
            gui.FindElement("btn_ampliar_balones").setText("CONSTRUIR");

		}

		gui.FindElement("text_name").setFullText(LocaleManager.getLiteral("LEVEL") + " " + edificio.nivel);

		// An unbuilt building uses the empty image. Otherwise the tag is imatge_gui followed by
		// "0" and the level, for example level 3 gives imatge_gui + "03".
		string imgtag = "edificioVacio";
		if (edificio.nivel > 0)
		{
			imgtag = edificio.imatge_gui + "0" + edificio.nivel;
		}

		gui.FindElement("img_lvl").tex = (Texture2D)Resources.Load("edificisGUI/"+imgtag);
		mainController.setStars5(edificio.nivel, gui.FindElement("stars_full"));

		gui.FindElement("next_text_name").setFullText(LocaleManager.getLiteral("LEVEL") + " " + (edificio.nivel + 1));
		// The next-level image always uses the numbered tag, so at level 0 it loads imatge_gui +
		// "01".
		gui.FindElement("next_img_lvl").tex = (Texture2D)Resources.Load("edificisGUI/"+edificio.imatge_gui + "0" + (edificio.nivel + 1));
		mainController.setStars5(edificio.nivel + 1, gui.FindElement("next_stars_full"));
		gui.FindElement("money").setFullText(App.formatMoney((int)edificio.precio_next));
		// The price is truncated to int before being compared with the player's money. The text
		// turns red when the player cannot afford the price and green otherwise.
		if ((int)edificio.precio_next > App.sbt.dinero)
		{
			gui.FindElement("money").text_color = new Color(155f / 255f, 35f / 255f, 35f / 255f, 1f);
		}
		else
		{
			gui.FindElement("money").text_color = new Color(122f / 255f, 185f / 255f, 40f / 255f, 1f);
		}
		gui.FindElement("time").setFullText(App.formatTime((int)edificio.tiempo_next));

		gui.FindElement("text_title").setText(edificio.nombre + string.Empty);
		// For example, type "gym" at level 2 produces MEJORA_GYM_3.
		gui.FindElement("text_mejora").setText("MEJORA_"+edificio.tipo.ToUpper()+"_" + (edificio.nivel + 1));

		// Recalculate runs after every text and texture is set and before the panel is shown.
		gui.Recalculate();

		seleccionarConstructor();

		App.screen.showGUI(ScreenManager.guiAmpliar);

		Tracker.trackCity (edificio.nombre, "Boton ampliar", 1);
	}

	/// <summary>
	/// Takes the first builder in array order whose en_obras is false and stops the scan there.
	/// With none free, btn_ampliar stays visible but disabled. Builder 1 gets the free button.
	/// Builders 2 and 3 get the paid button, showing the cost at index numero - 1.
	/// </summary>
	private void seleccionarConstructor()
	{
		int i = 0;
		bool finConstructoresDisponibles = false;
		constructor = null;
		while (i < App.sbt.constructores.Length && !finConstructoresDisponibles)
		{
			if (!App.sbt.constructores[i].en_obras)
			{
				constructor = App.sbt.constructores[i];
				finConstructoresDisponibles = true;
			}
			i++;
		}

		if (constructor == null)
		{
			gui.FindElement("btn_ampliar").enabled = false;
			gui.FindElement("btn_ampliar").visible = true;
            gui.FindElement("btn_ampliar_balones").visible = false;
            gui.FindElement("icon_ampliar_balones").visible = false;
            gui.FindElement("text_aviso_balones").visible = false;
		}
		else if (constructor.numero == 1)
		{
			gui.FindElement("btn_ampliar").enabled = true;
			gui.FindElement("btn_ampliar").visible = true;
            gui.FindElement("btn_ampliar_balones").visible = false;
            gui.FindElement("icon_ampliar_balones").visible = false;
            gui.FindElement("text_aviso_balones").visible = false;
		}
		else if (constructor.numero == 2)
		{
			gui.FindElement("btn_ampliar").enabled = false;
			gui.FindElement("btn_ampliar").visible = false;
            gui.FindElement("btn_ampliar_balones").visible = true;
            gui.FindElement("icon_ampliar_balones").visible = true;
            // Builder 2 shows coste_constructor[1], which matches the CONSTRUCTOR1 purchase key
            // used in acceptaAmpliacio.
            gui.FindElement("icon_ampliar_balones").setFullText( Constructor.coste_constructor[1] + string.Empty );
            gui.FindElement("text_aviso_balones").visible = true;
		}
		else if (constructor.numero == 3)
		{
			gui.FindElement("btn_ampliar").enabled = false;
			gui.FindElement("btn_ampliar").visible = false;
            gui.FindElement("btn_ampliar_balones").visible = true;
            gui.FindElement("icon_ampliar_balones").visible = true;
            gui.FindElement("icon_ampliar_balones").setFullText( Constructor.coste_constructor[2] + string.Empty );
            gui.FindElement("text_aviso_balones").visible = true;
		}
	}
}
