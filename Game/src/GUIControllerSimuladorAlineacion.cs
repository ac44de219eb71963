/*
 * Shows a simulated match's line-ups once the shared match data has finished loading: a scrolling
 * table of starters and substitutes for each team, and a pitch with one badge per position for the
 * selected team. CustomUpdate polls the data controller each frame and builds everything once.
 * Clicks on the local or visitor labels swap the visible table and rebuild the pitch for that
 * team. Extra pitch badges are cloned into gui.scene_objects and tracked in objectsTemps so the
 * next rebuild can remove them, while shirt images arrive later through download coroutines.
 */
using UnityEngine;
using System.Collections;

public class GUIControllerSimuladorAlineacion : BravinexGUIController
{
		/// <summary>
		/// Holds the pitch elements; showCampo finds its templates here and appends its clones to
		/// this GUI's scene_objects.
		/// </summary>
		public BravinexGUI gui;
		/// <summary>
		/// Table panels for each team; generateInfo fills both, and their GameObjects are toggled
		/// so only one table is active at a time.
		/// </summary>
		public BravinexGUI guiLocal;
		public BravinexGUI guiVisitor;
		/// <summary>
		/// Source of partidosim; nothing in CustomUpdate runs until its loadedData is true.
		/// </summary>
		public GUIControllerSimuladorDatos datos;
		
		private GameObject localObj;
		private GameObject visitorObj;
		/// <summary>
		/// Set after the first full build so the tables are never built again, since generateInfo
		/// would clone every row a second time.
		/// </summary>
		private bool shownData = false;
		private Partidosimulador partidosim;
		
		/// <summary>
		/// Rating backgrounds, loaded in CustomUpdate before generateInfo assigns them to the
		/// rating cells.
		/// </summary>
		private Texture2D valGreen;
		private Texture2D valOrange;
		private Texture2D valRed;
		
	
		public override void  CustomStart ()	
		{
			
		}

		public override void CustomUpdate ()
		{
			// Waits until the data controller has created partidosim and finished loading it; the
			// textures must be loaded before generateInfo runs, or the rating cells would get null
			// textures.
			if (datos.partidosim != null && !shownData && datos.partidosim.loadedData) {
				partidosim = datos.partidosim;
				localObj = guiLocal.gameObject;
				visitorObj = guiVisitor.gameObject;
				
				valGreen = Resources.Load("statspartidoGUI/notification-bg-green") as Texture2D;
				valOrange = Resources.Load("statspartidoGUI/notification-bg-yellow") as Texture2D;
				valRed = Resources.Load("statspartidoGUI/notification-bg-red") as Texture2D;
				
				generateInfo(guiLocal, true);
				generateInfo(guiVisitor, false);
				
				// The pitch starts on the local team.
				showCampo(true);
				
				shownData = true;
			}
		}
		
		public override void OnClickListener (string gameobj, string element, int index, int player)
		{
			
			// Events from the "load" object are dropped before any element check.
			if (gameobj == "load") { return; }
			
			#region console
			if (element == "awake") {
			} else if (element == "box_label_visitor") {
				localObj.SetActive(false);
				visitorObj.SetActive(true);
				showCampo(false);
			} else if (element == "box_label_local") {
				visitorObj.SetActive(false);
				localObj.SetActive(true);
				showCampo(true);
			} else if (element == "btn_home") {
				Application.LoadLevel("intro");
			}
			#endregion
		}
		
		public override void goBack ()
		{
		
		}



    #region campo


    /// <summary>
    /// Clones added by the last showCampo call; clearCampo uses only their count.
    /// </summary>
    ArrayList objectsTemps = new ArrayList();
    /// <summary>
    /// Removes as many entries from the end of gui.scene_objects as there are tracked clones, which
    /// relies on those clones being the most recent additions to the list; it does not check which
    /// objects it removes.
    /// </summary>
    void clearCampo() {
        foreach (BravinexGUI.GUIObject o in objectsTemps) {
            gui.scene_objects.RemoveAt(gui.scene_objects.Count - 1);
        }
        objectsTemps.Clear();
    }

    /// <summary>
    /// Lays out one team on the pitch: the i-th position in partidosim.posiciones uses the
    /// templates chapa_0i, text_chapa_0i and shirt_0i, so the third position uses chapa_03. The
    /// first player whose initial_position matches fills the templates; each further match gets a
    /// cloned badge, label and shirt. Recalculate runs once, after all clones are in scene_objects.
    /// </summary>
    void showCampo(bool isLocalTeam) {
        clearCampo();

        Equipo team;

        if(isLocalTeam){
            team = partidosim.local_team;
        }else{
            team = partidosim.visiting_team;
        }

        int i = 1;
        // Per-position match counts indexed from 1 like i, hence the extra slot.
        int[] added = new int[partidosim.posiciones.Count + 1];

        // Every shirt on the pitch shows the same team image, requested once per badge.
        string urlShirt = UserConnection.StrikerUrl + "camiseta_equipo.php?id=" + team.id + "&tipo=1";

        foreach (Posicion pos in partidosim.posiciones) {
            bool isVisible = false;

            BravinexGUI.GUIObject chapa = gui.FindElement("chapa_0" + i);
            BravinexGUI.GUIObject text = gui.FindElement("text_chapa_0" + i);
            BravinexGUI.GUIObject shirt = gui.FindElement("shirt_0" + i);

            foreach (Jugador p in team.jugadores) {

                if (pos.id == p.initial_position) {
                    added[i]++;

                    // Extra players at one position spread out in steps of 30 because integer
                    // division pairs the counts: count 2 subtracts 30 from offy, 3 adds 30, 4
                    // subtracts 60, 5 adds 60.
                    if (added[i] > 1) {
                        BravinexGUI.GUIObject newChapa = chapa.clone();
                        // Clone names carry the count as suffix, such as chapa_03_2, and the label
                        // and shirt clones are parented to that name so they move with the new
                        // badge.
                        newChapa.name += "_" + added[i];

                        if (added[i] % 2 == 1) {
                            newChapa.offy += added[i] / 2 * 30;
                        } else {
                            newChapa.offy -= added[i] / 2 * 30;
                        }

                        newChapa.visible = true;


                        BravinexGUI.GUIObject newText = text.clone();
                        newText.name += "_" + added[i];
                        newText.parent = newChapa.name;
                        newText.setFullText(pos.nombre + " - " + p.media);
                        newText.visible = true;


                        BravinexGUI.GUIObject newShirt = shirt.clone();
                        newShirt.name += "_" + added[i];
                        newShirt.parent = newChapa.name;
                        newShirt.visible = true;


                        fetchimage(urlShirt, newShirt);
                        newShirt.percentWidth = 0.8f;
                        newShirt.percentHeight = 0.8f;

                        // Tracked as well as added to the scene so clearCampo can take them out on
                        // the next rebuild; each extra player adds three entries.
                        objectsTemps.Add(newChapa);
                        objectsTemps.Add(newText);
                        objectsTemps.Add(newShirt);

                        gui.scene_objects.Add(newChapa);
                        gui.scene_objects.Add(newText);
                        gui.scene_objects.Add(newShirt);

                        isVisible = true;

                    } else {
                        isVisible = true;
                        text.setFullText(pos.nombre + " - " + p.media);

                        fetchimage(urlShirt, shirt);
                        shirt.percentHeight = 0.8f;
                        shirt.percentWidth = 0.8f;
                    }
                }
            }

            // Decided after scanning the whole squad: the templates show if at least one player
            // holds the position and are hidden otherwise, which also hides whatever the other
            // team's layout had left there.
            chapa.visible = isVisible;
            text.visible = isVisible;
            shirt.visible = isVisible;

            i++;
        }

        gui.Recalculate();

    }




	/// <summary>
	/// Always true, so the download path below always runs.
	/// </summary>
	const bool useWWW = true;
	/// <summary>
	/// Downloads the image at url and sets it as the container's texture only when the request
	/// reports no error; a failed download leaves the previous texture in place. The texture lands
	/// whenever the download ends, after showCampo has already returned.
	/// </summary>
	IEnumerator fetchImageAsyncTask(string url, BravinexGUI.GUIObject container)
	{
		if(useWWW)
		{
			WWW www_img = new WWW(url);
			yield return www_img;
			
			bool success = www_img.error == null;
			Texture2D tex = null;
			
			if (success) {
				tex = www_img.texture;
			}
			
			if(container != null && success)
			{
				container.setTexture(tex);
			}
		}
	}
    /// <summary>
    /// Runs the download as a coroutine on this component, so it continues across frames until the
    /// request completes.
    /// </summary>
    public void fetchimage(string url, BravinexGUI.GUIObject container) {
        StartCoroutine(fetchImageAsyncTask(url, container));
    }

    #endregion


    #region tabla estadisticas
    /// <summary>
    /// The last row laid out; each new row is parented to it, so rows form a chain from the first
    /// row downward.
    /// </summary>
    BravinexGUI.GUIObject prevbg;
    /// <summary>
    /// Builds one team's table in teamGUI. The template row shows the first starter, every other
    /// starter gets a cloned row parented to the previous one, then the substitutes header follows
    /// the last starter and the substitute rows follow it. At least one starter is required, since
    /// jugadores[0] is read directly.
    /// </summary>
    void generateInfo(BravinexGUI teamGUI, bool isLocalTeam) {
        //obtener cabecera
        BravinexGUI.GUIObject bg = teamGUI.FindElement("bg_table_dark");

        BravinexGUI.GUIObject num = teamGUI.FindElement("num");
        BravinexGUI.GUIObject pos = teamGUI.FindElement("pos");
        BravinexGUI.GUIObject nombre = teamGUI.FindElement("nombre");
        BravinexGUI.GUIObject ic_amarilla = teamGUI.FindElement("yellow");
        BravinexGUI.GUIObject ic_roja = teamGUI.FindElement("red");
        BravinexGUI.GUIObject ic_lesionado = teamGUI.FindElement("injuries");
        BravinexGUI.GUIObject val = teamGUI.FindElement("val");

        BravinexGUI.GUIObject bg_suple = teamGUI.FindElement("bg_title_suple");

        // The substitutes header is taken out here and added back after the starter rows, so it
        // sits after them in scene_objects and can be parented to the last starter.
        teamGUI.scene_objects.Remove(bg_suple);

        Equipo team;

        if (isLocalTeam) {
            team = partidosim.local_team;
        } else {
            team = partidosim.visiting_team;
        }

        prevbg = bg;
        Jugador jug = team.jugadores[0];
        num.setFullText("" + jug.dorsal);
        pos.setFullText(partidosim.positionNames[jug.position]);
        nombre.setFullText(jug.name);
        if (jug.amarillas > 0) {
            ic_amarilla.visible = true;
        }
        if (jug.rojas > 0) {
            ic_roja.visible = true;
        }
        if (jug.semanaslesion > 0) {
            ic_lesionado.visible = true;
        }
        // Rating bands: 75 and above green, 30 to 74 orange, below 30 red; a rating of 50 gets
        // orange.
        if (jug.valoracion >= 75) {
            val.tex = valGreen;
        } else if (jug.valoracion >= 30) {
            val.tex = valOrange;
        } else {
            val.tex = valRed;
        }
        // Only the cells are marked scrollable; the row backgrounds are left as they are.
        num.isScrollable = true;
        pos.isScrollable = true;
        nombre.isScrollable = true;
        ic_amarilla.isScrollable = true;
        ic_roja.isScrollable = true;
        ic_lesionado.isScrollable = true;
        val.isScrollable = true;


        // Rows alternate from the dark template: even indices get the dark texture and odd ones
        // light, so starter rows read dark, light, dark. Clone names use a _0 prefix, so row 3 of
        // bg_table_dark becomes bg_table_dark_03.
        for (int i = 1; i < team.jugadores.Count; i++) {

            Jugador pl = team.jugadores[i];

            BravinexGUI.GUIObject n_bg = bg.clone();
            n_bg.parent = prevbg.name;
            // Offset from the parent row rather than the table top, so each row lands 30 below the
            // one before it.
            n_bg.offy = 30;
            n_bg.name = bg.name + "_0" + i;
            if (i % 2 == 0) {
                n_bg.tex = teamGUI.FindElement("bg_table_dark").tex;
            } else {
                n_bg.tex = teamGUI.FindElement("bg_table_light").tex;
            }
            teamGUI.scene_objects.Add(n_bg);

            BravinexGUI.GUIObject n_num = num.clone();
            n_num.parent = n_bg.name;
            n_num.name = num.name + "_0" + i;
            n_num.setFullText("" + pl.dorsal);
            teamGUI.scene_objects.Add(n_num);

            BravinexGUI.GUIObject n_pos = pos.clone();
            n_pos.parent = n_bg.name;
            n_pos.name = pos.name + "_0" + i;
            n_pos.setText(partidosim.positionNames[pl.position]);
            teamGUI.scene_objects.Add(n_pos);

            BravinexGUI.GUIObject n_nombre = nombre.clone();
            n_nombre.parent = n_bg.name;
            n_nombre.name = nombre.name + "_0" + i;
            n_nombre.setFullText(pl.name);
            teamGUI.scene_objects.Add(n_nombre);

            BravinexGUI.GUIObject n_ic_amarilla = ic_amarilla.clone();
            n_ic_amarilla.parent = n_bg.name;
            n_ic_amarilla.name = ic_amarilla.name + "_0" + i;
            if (pl.amarillas > 0) {
                n_ic_amarilla.visible = true;
            }
            teamGUI.scene_objects.Add(n_ic_amarilla);

            BravinexGUI.GUIObject n_ic_roja = ic_roja.clone();
            n_ic_roja.parent = n_bg.name;
            n_ic_roja.name = ic_roja.name + "_0" + i;
            if (pl.rojas > 0) {
                n_ic_roja.visible = true;
            }
            teamGUI.scene_objects.Add(n_ic_roja);

            BravinexGUI.GUIObject n_ic_lesionado = ic_lesionado.clone();
            n_ic_lesionado.parent = n_bg.name;
            n_ic_lesionado.name = ic_lesionado.name + "_0" + i;
            if (pl.semanaslesion > 0) {
                n_ic_lesionado.visible = true;
            }
            teamGUI.scene_objects.Add(n_ic_lesionado);

            BravinexGUI.GUIObject n_val = val.clone();
            n_val.parent = n_bg.name;
            n_val.name = val.name + "_0" + i;
            if (pl.valoracion >= 75) {
                n_val.tex = valGreen;
            } else if (pl.valoracion >= 30) {
                n_val.tex = valOrange;
            } else {
                n_val.tex = valRed;
            }
            teamGUI.scene_objects.Add(n_val);

            n_num.isScrollable = true;
            n_pos.isScrollable = true;
            n_nombre.isScrollable = true;
            n_ic_amarilla.isScrollable = true;
            n_ic_roja.isScrollable = true;
            n_ic_lesionado.isScrollable = true;
            n_val.isScrollable = true;


            prevbg = n_bg;
        }

        // The header follows the last starter row and becomes the parent of the first substitute.
        bg_suple.parent = prevbg.name;
        teamGUI.scene_objects.Add(bg_suple);
        prevbg = bg_suple;

        BravinexGUI.GUIObject scrollTable = teamGUI.FindElement("scroll_table");


        // Substitute rows mirror the starter rows with _sus_0 names, but the first sits 40 below
        // the header instead of 30, and each adds 30 to the scroll area height; starter rows leave
        // scrollbox_height unchanged.
        for (int i = 0; i < team.sustitutos.Count; i++) {

            Jugador pl = team.sustitutos[i];

            BravinexGUI.GUIObject n_bg = bg.clone();
            n_bg.parent = prevbg.name;
            n_bg.offy = 30;
            if (i == 0) { n_bg.offy = 40; }
            n_bg.name = bg.name + "_sus_0" + (i + 1);
            if (i % 2 == 0) {
                n_bg.tex = teamGUI.FindElement("bg_table_dark").tex;
            } else {
                n_bg.tex = teamGUI.FindElement("bg_table_light").tex;
            }

            teamGUI.scene_objects.Add(n_bg);

            scrollTable.scrollbox_height += 30;

            BravinexGUI.GUIObject n_num = num.clone();
            n_num.parent = n_bg.name;
            n_num.name = num.name + "_sus_0" + (i + 1);
            n_num.setFullText("" + pl.dorsal);
            teamGUI.scene_objects.Add(n_num);

            BravinexGUI.GUIObject n_pos = pos.clone();
            n_pos.parent = n_bg.name;
            n_pos.name = pos.name + "_sus_0" + (i + 1);
            n_pos.setText(partidosim.positionNames[pl.position]);
            teamGUI.scene_objects.Add(n_pos);

            BravinexGUI.GUIObject n_nombre = nombre.clone();
            n_nombre.parent = n_bg.name;
            n_nombre.name = nombre.name + "_sus_0" + (i + 1);
            n_nombre.setFullText(pl.name);
            teamGUI.scene_objects.Add(n_nombre);

            BravinexGUI.GUIObject n_ic_amarilla = ic_amarilla.clone();
            n_ic_amarilla.parent = n_bg.name;
            n_ic_amarilla.name = ic_amarilla.name + "_sus_0" + (i + 1);
            if (pl.amarillas > 0) {
                n_ic_amarilla.visible = true;
            }
            teamGUI.scene_objects.Add(n_ic_amarilla);

            BravinexGUI.GUIObject n_ic_roja = ic_roja.clone();
            n_ic_roja.parent = n_bg.name;
            n_ic_roja.name = ic_roja.name + "_sus_0" + (i + 1);
            if (pl.rojas > 0) {
                n_ic_roja.visible = true;
            }
            teamGUI.scene_objects.Add(n_ic_roja);

            BravinexGUI.GUIObject n_ic_lesionado = ic_lesionado.clone();
            n_ic_lesionado.parent = n_bg.name;
            n_ic_lesionado.name = ic_lesionado.name + "_sus_0" + (i + 1);
            if (pl.semanaslesion > 0) {
                n_ic_lesionado.visible = true;
            }
            teamGUI.scene_objects.Add(n_ic_lesionado);

            BravinexGUI.GUIObject n_val = val.clone();
            n_val.parent = n_bg.name;
            n_val.name = val.name + "_sus_0" + (i + 1);
            if (pl.valoracion >= 75) {
                n_val.tex = valGreen;
            } else if (pl.valoracion >= 30) {
                n_val.tex = valOrange;
            } else {
                n_val.tex = valRed;
            }
            teamGUI.scene_objects.Add(n_val);

            n_num.isScrollable = true;
            n_pos.isScrollable = true;
            n_nombre.isScrollable = true;
            n_ic_amarilla.isScrollable = true;
            n_ic_roja.isScrollable = true;
            n_ic_lesionado.isScrollable = true;
            n_val.isScrollable = true;

            prevbg = n_bg;
        }
        // Runs once, after every row has been added.
        teamGUI.Recalculate();
    }

    #endregion
}
