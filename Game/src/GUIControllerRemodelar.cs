/*
 * Runs the stadium remodel screen, where the player queues new stand sections and upgrades for
 * each of three rings and four seat types, and sees their seats and cost. initData must run first:
 * it creates every array, looks up the GUI elements, and counts the sections that already exist
 * from App.city.construcciones. Each click changes obras, the queued counts per ring and type, and
 * calls updateValues, which recomputes button states, the shown counts, the totals per type over
 * all rings and the overall price. sendRemodelacion sends all twelve queued counts to estadio.php,
 * and its callback either shows the server's message or returns home.
 */
using UnityEngine;
using System.Collections;

public class GUIControllerRemodelar : BravinexGUIController
{
	/// <summary>
	/// Price multiplier per ring: ring z costs FACTOR_GRADA^z times the base, so 1, 1.5 and 2.25.
	/// </summary>
	public const float FACTOR_GRADA = 1.5f; // 50% mas por grada
	/// <summary>
	/// Indexed by ring; caps existing plus queued pie sections in that ring.
	/// </summary>
	public static int[] MAX_GRADAS = {10, 8, 8}; // Maximo de dobles gradas por anillo
	
	/// <summary>
	/// Indexed by type + 1 when pricing, so entry 0 is not used by updateValues.
	/// </summary>
	public static int[] COSTES_REMODELACION = { 0, 120, 300, 1000, 3000 };
	
	public const int DIAS_REMODELACION = 7;
	/// <summary>
	/// A fixed amount added to the shown total price, so the total reads at least this much even
	/// with nothing queued.
	/// </summary>
	public const int INICIO_OBRAS = 250000;
	public const int ASIENTOS_POR_SECCION = 6000;
	
	private BravinexGUI.GUIObject[] boxes; 
	
	private BravinexGUI.GUIObject[] buttons_up;
	private BravinexGUI.GUIObject[] buttons_down;
	
	private BravinexGUI.GUIObject[] table_numbers;
	private BravinexGUI.GUIObject[] table_capacities;
	private BravinexGUI.GUIObject[] table_prices;
	private BravinexGUI.GUIObject[] rings;
	
	private BravinexGUI.GUIObject total_capacity; 
	private BravinexGUI.GUIObject total_price;
	
	/// <summary>
	/// [ring, type] count of sections that already exist, filled once by initData.
	/// </summary>
	private int[,] inicio_gradas;
	/// <summary>
	/// [ring, type] queued changes: index 0 adds new pie sections, and index t &gt; 0 moves
	/// sections up from type t-1 into type t.
	/// </summary>
	private int[,] obras; // Nivel actual de grada + remodelacion (si existiera)
	
	private int[] actual_gradas; // Total gradas
	
	private int total_gradas_capacity;
	private int total_gradas_price;
	
	/// <summary>
	/// Selected ring, 0 to 2; starts at 0 and is changed only through changeRing.
	/// </summary>
	private int anilloSel;
	
	public override void CustomStart()
	{		
	}
	
	public void initData()
	{
		boxes = new BravinexGUI.GUIObject[4];
		
		buttons_up = new BravinexGUI.GUIObject[4];
		buttons_down = new BravinexGUI.GUIObject[4];
		
		table_numbers = new BravinexGUI.GUIObject[4];
		table_capacities = new BravinexGUI.GUIObject[4];
		table_prices = new BravinexGUI.GUIObject[4];
		
		// Pie
		boxes[0] = App.main.guiRemodelar.FindElement("box_pie");
		
		buttons_up[0] = App.main.guiRemodelar.FindElement("btn_pie");
		buttons_down[0] = App.main.guiRemodelar.FindElement("btn_pie_down");
		
		table_numbers[0] = App.main.guiRemodelar.FindElement("table_num_pie");
		table_capacities[0] = App.main.guiRemodelar.FindElement("table_capacity_pie");
		table_prices[0] = App.main.guiRemodelar.FindElement("table_price_pie");
		
		// General
		boxes[1] = App.main.guiRemodelar.FindElement("box_general");
		
		buttons_up[1] = App.main.guiRemodelar.FindElement("btn_general");
		buttons_down[1] = App.main.guiRemodelar.FindElement("btn_general_down");
		
		table_numbers[1] = App.main.guiRemodelar.FindElement("table_num_general");
		table_capacities[1] = App.main.guiRemodelar.FindElement("table_capacity_general");
		table_prices[1] = App.main.guiRemodelar.FindElement("table_price_general");
		
		// Pro
		boxes[2] = App.main.guiRemodelar.FindElement("box_pro");
		
		buttons_up[2] = App.main.guiRemodelar.FindElement("btn_pro");
		buttons_down[2] = App.main.guiRemodelar.FindElement("btn_pro_down");
		
		table_numbers[2] = App.main.guiRemodelar.FindElement("table_num_pro");
		table_capacities[2] = App.main.guiRemodelar.FindElement("table_capacity_pro");
		table_prices[2] = App.main.guiRemodelar.FindElement("table_price_pro");
		
		// Vip
		boxes[3] = App.main.guiRemodelar.FindElement("box_vip");
		
		buttons_up[3] = App.main.guiRemodelar.FindElement("btn_vip");
		buttons_down[3] = App.main.guiRemodelar.FindElement("btn_vip_down");
		
		table_numbers[3] = App.main.guiRemodelar.FindElement("table_num_vip");
		table_capacities[3] = App.main.guiRemodelar.FindElement("table_capacity_vip");
		table_prices[3] = App.main.guiRemodelar.FindElement("table_price_vip");
		
		// Totales
		total_capacity = App.main.guiRemodelar.FindElement("total_capacity");
		total_price = App.main.guiRemodelar.FindElement("total_price");
		
		// Anillos
		rings = new BravinexGUI.GUIObject[3];
		
		rings[0] = App.main.guiRemodelar.FindElement("btn_anillo1");
		rings[1] = App.main.guiRemodelar.FindElement("btn_anillo2");
		rings[2] = App.main.guiRemodelar.FindElement("btn_anillo3");
		
		inicio_gradas = new int[3,4];
		obras = new int[3,4];
		
		actual_gradas = new int[3];
		
		bool[] hasAnillo = {true, false, false};
		
		// Scans 4 rows by 8 columns; a value above 0 is the seat type + 1. Rows 0 and 1 both count
		// as ring 0, and rows 2 and 3 as rings 1 and 2; for example, x=3 with value 2 adds one
		// general (type 1) to ring 2.
		for(int x = 0; x <= 3; x++)
		{
			for(int z = 0; z <= 7; z++)
			{
				int myType = App.city.construcciones[x,z];
				
				if(myType > 0)
				{
					int anillo = x <= 1 ? 0 : x-1;
					
					inicio_gradas[anillo, myType-1]++;
					actual_gradas[anillo]++;
					
					hasAnillo[anillo] = true;
				}
			}
		}
		
		for(int a = 3, i=0; i <= a; i++)
		{
			boxes[i].setFullText ( inicio_gradas[anilloSel,i] + "" );
		}
		
		// A ring's button is greyed out in red and disabled when that ring has no sections and the
		// ring below is under its cap; for example, ring 0 with 7 of 10 locks ring 1.
		if( !hasAnillo[1] && actual_gradas[0] < MAX_GRADAS[0])
		{
			rings[1].text_color = new Color(193.0f/255.0f, 61.0f/255.0f, 61.0f/255.0f, 1);
			rings[1].enabled = false;
		}
		
		if( !hasAnillo[2] && actual_gradas[1] < MAX_GRADAS[1])
		{
			rings[2].text_color = new Color(193.0f/255.0f, 61.0f/255.0f, 61.0f/255.0f, 1);
			rings[2].enabled = false;
		}
		
		updateValues();
	}
	
	private void updateValues()
	{
		total_gradas_capacity = 0;
		total_gradas_price = 0;
		
		// Pie can be added while existing plus queued pie stays under the ring cap; for example,
		// ring 0 with 9 plus 1 queued reaches 10 and disables it.
		if(actual_gradas[anilloSel] + obras[anilloSel,0] < MAX_GRADAS[anilloSel])
			buttons_up[0].enabled = true;
		else
			buttons_up[0].enabled = false;
		
		if( obras[anilloSel,0] > 0)
			buttons_down[0].enabled = true;
		else
			buttons_down[0].enabled = false;
		
		boxes[0].setFullText ( inicio_gradas[anilloSel,0] + obras[anilloSel,0] - obras[anilloSel,1] + "" );
		
		for(int a = 3, i=0; i <= a; i++)
		{
			if(i < a) // si no es la Vip
			{
				// An upgrade into type i+1 stays possible while existing type i sections have not
				// all been queued to move up.
				if(inicio_gradas[anilloSel,i] - obras[anilloSel,i+1] < 1)
					buttons_up[i+1].enabled = false;
				else
					buttons_up[i+1].enabled = true;
				
				
				if( obras[anilloSel,i+1] > 0)
					buttons_down[i+1].enabled = true;
				else
					buttons_down[i+1].enabled = false;
				
				// Shown count = start + added into this type - moved up out of it; vip (i = 3)
				// has no type above it.
				boxes[i].setFullText ( inicio_gradas[anilloSel,i] + obras[anilloSel,i] - obras[anilloSel,i+1] + "" );
			}
			else
				boxes[i].setFullText ( inicio_gradas[anilloSel,i] + obras[anilloSel,i] + "" );
			
			int total_gradas = 0;
			int price = 0;
			
			// Sums over all three rings, so the table and totals cover every queued change, not
			// just the selected ring.
			for(int z=0; z < 3; z++)
			{
				total_gradas += obras[z,i];
				// For example, one general upgrade (i=1) in ring 2 costs 1 * 300 * 6000 * 1.5^2 =
				// 4,050,000.
				price += (int)(obras[z,i] * COSTES_REMODELACION[i+1] * ASIENTOS_POR_SECCION * Mathf.Pow(FACTOR_GRADA, z));
			}
			
			// actualizar datos 
			table_numbers[i].setFullText ( total_gradas + "" );
			table_capacities[i].setFullText( App.formatNumber(total_gradas * ASIENTOS_POR_SECCION)  );
			table_prices[i].setFullText ( App.formatMoney(price) );
		
			total_gradas_capacity += total_gradas * ASIENTOS_POR_SECCION;
			total_gradas_price += price;
		}
		
		total_capacity.setFullText(App.formatNumber(total_gradas_capacity));
		total_price.setFullText(App.formatMoney( total_gradas_price + INICIO_OBRAS ));
		
		// Send and clear are enabled only when at least one section is queued in any ring.
		if(total_gradas_capacity > 0)
		{
			App.main.guiRemodelar.FindElement("btn_ampliar").enabled = true;
			App.main.guiRemodelar.FindElement("btn_borrar").enabled = true;
		}
		else
		{
			App.main.guiRemodelar.FindElement("btn_ampliar").enabled = false;
			App.main.guiRemodelar.FindElement("btn_borrar").enabled = false;
		}
			
	}
	
	private void changeRing(int newRing)
	{
		// Clicking the already selected ring skips both the tint change and the refresh.
		if(newRing == anilloSel)
			return;
		
		anilloSel = newRing;
		
		if(anilloSel == 2)
		{
			rings[2].color_tint = Color.white;
			rings[0].color_tint = Color.grey;
			rings[1].color_tint = Color.grey;
		}
		else if(anilloSel == 1)
		{
			rings[1].color_tint = Color.white;
			rings[0].color_tint = Color.grey;
			rings[2].color_tint = Color.grey;
		}
		else
		{
			rings[0].color_tint = Color.white;
			rings[1].color_tint = Color.grey;
			rings[2].color_tint = Color.grey;
		}
		
		updateValues();
	}
	
	private void scheddule(int tipo)
	{
		App.sound.playSound("click");
		
		// Only the enabled state of the buttons, set in updateValues, limits these increments; -1
		// clears all rings.
		if(tipo >= 0)
			obras[anilloSel,tipo]++;
		else
		{
			for(int i=0; i < 3; i++)
			{
				for(int x = 0; x < 4; x++)
				{
					obras[i,x] = 0;
				}
			}
		}
		
		updateValues();
	}
	
	private void deScheddule(int tipo)
	{
		App.sound.playSound("back");
		
		// The down buttons are enabled only while the count is above 0, which keeps obras from
		// going negative through clicks.
		if(tipo >= 0)
			obras[anilloSel,tipo]--;
		else
		{
			for(int i=0; i < obras.Length; i++)
				obras[anilloSel, i] = 0; 
		}
		
		updateValues();
	}
	
	private void sendRemodelacion()
	{
		App.sound.playSound("click");
		
		App.screen.showLoading();
		
		// The key prefix gives the type (pi, ge, pr, vi for 0 to 3), and the trailing digit gives
		// the ring.
		string forma = "?accion=incrementos&unity=1&pi0=" + obras[0,0] + "&pi1=" + obras[1,0] + "&pi2=" + obras[2,0] + 
			"&ge0=" + obras[0,1] + "&ge1=" + obras[1,1] + "&ge2=" + obras[2,1] +
			"&pr0=" + obras[0,2] + "&pr1=" + obras[1,2] + "&pr2=" + obras[2,2] +	
			"&vi0=" + obras[0,3] + "&vi1=" + obras[1,3] + "&vi2=" + obras[2,3];
		
		string myurl = UserConnection.StrikerUrl + "estadio.php" + (forma);
		
		// Sent as a GET; the loading overlay shown above is hidden in the callback.
		App.connection.getUrl(myurl, sendRemodelarCallback);
	}
	
	public void sendRemodelarCallback(string data, bool success)
	{
		if(!success)
		{
			App.screen.showPopup("ALERT", "CONNECTION_ERROR", ScreenManager.guiRemodelar);
		}
		else
		{
			Hashtable hash = (Hashtable) MiniJSON.jsonDecode(data);
		 	
			// The response is a JSON object with a numeric "error"; above 0, the decoded "msg" is
			// shown in a popup that returns to this screen.
			if((double)hash["error"]>0)
			{
			 	App.screen.showPopup("ALERT", UserConnection.DecodeHtmlChars((string)hash["msg"]), ScreenManager.guiRemodelar);
			}
		 	else
		 	{
				App.screen.showGUI(ScreenManager.home); // CIUDAD
			}
		}
		
		// Runs for failure, error and success alike, which pairs it with showLoading in
		// sendRemodelacion.
		App.screen.hideLoading();
	}
	
	public override void CustomUpdate()
	{}
	
	public override void OnClickListener(string gameobj, string element, int index, int player)
	{
		if(element == "awake")
		{
		}
		else if(element == "btn_pie")
		{
			scheddule(0);
		}
		else if(element == "btn_general")
		{
			scheddule(1);
		}
		else if(element == "btn_pro")
		{
			scheddule(2);
		}
		else if(element == "btn_vip")
		{
			scheddule(3);
		}
		else if(element == "btn_pie_down")
		{
			deScheddule(0);
		}
		else if(element == "btn_general_down")
		{
			deScheddule(1);
		}
		else if(element == "btn_pro_down")
		{
			deScheddule(2);
		}
		else if(element == "btn_vip_down")
		{
			deScheddule(3);
		}
		else if(element == "btn_borrar")
		{
			scheddule(-1);
		}
		else if(element == "btn_close")
		{
			// Records the close time on the store controller before leaving.
			App.main.guiStore.GetComponent<GUIControllerStore>().lastCloseButtonTime = Time.realtimeSinceStartup;
			goBack();
		}
		else if(element == "btn_ampliar")
		{
			sendRemodelacion();
		}
		else if(element == "btn_anillo1")
		{
			changeRing(0);
		}
		else if(element == "btn_anillo2")
		{
			changeRing(1);
		}
		else if(element == "btn_anillo3")
		{
			changeRing(2);
		}
	}
	
	public override void goBack()
	{
		App.sound.playSound("back");
		App.screen.showGUI(ScreenManager.guiEdificio);
	}
}
