/*
 * Shows one notice (Aviso) from an employee (Empleat): name, role, quality stars, text, an
 * optional action button and a face image loaded by URL. The action opens the notice's redirect
 * page. Delete tells the server, drops the notice from the employee's list and asks the parent
 * GUIControllerNewHome to remove this box and refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUINewHomeMessageBox : MonoBehaviour
{
	public long id;
	public Text nombreEmpleado;
	public Text cargoEmpleado;
	public Image starsEmpleado;
	public Text mensaje;
	public Button borrar;
	public Button accion;
	public Text accionText;
	public Image caraEmpleado;

	Empleat empleado;
	public Aviso aviso;

	GUIControllerNewHome parent;

	public void Init(GUIControllerNewHome _parent, Empleat _empleado, Aviso _aviso)
	{
		parent = _parent;
		empleado = _empleado;
		aviso = _aviso;

		id = aviso.id;
		
		nombreEmpleado.text = "";
		cargoEmpleado.text = "";
		mensaje.text = "";
		
		nombreEmpleado.text = empleado.nombre;
		// The role is filled only for types found in empleadoTipo; otherwise it stays empty from
		// the reset above.
		if(Empleat.empleadoTipo.ContainsKey(empleado.tipo.ToString()))
			cargoEmpleado.text = LocaleManager.getLiteral(Empleat.empleadoTipo[empleado.tipo.ToString()]);
		starsEmpleado.fillAmount = ((float)empleado.calidad/99.0f);
		mensaje.text = aviso.text;

		// The action button shows only when the notice names a button literal.
		if(!string.IsNullOrEmpty(aviso.button))
		{
			accionText.text = LocaleManager.getLiteral(aviso.button);
			accion.gameObject.SetActive(true);
		}
		else
		{
			accion.gameObject.SetActive(false);
		}

		App.connection.fetchimage(UserConnection.StrikerUrl + "img/empleados/fotos2/"+empleado.cara, SetEmpleadoCara);

		this.gameObject.SetActive(true);
	}
	private void SetEmpleadoCara(Texture2D tex, bool success) {
		if(success)
		{
			Sprite mysprite = Sprite.Create(tex,new Rect(0,0,tex.width,tex.height),Vector2.zero);
			caraEmpleado.sprite = mysprite;
			caraEmpleado.enabled = true;
		}
		else
		{
			caraEmpleado.enabled = false;
		}
	}

	public void ButtonAccionEmpleado()
	{
		App.web.showScreen(UserConnection.StrikerUrl + "inicio2_avisos.php?id="+aviso.id+"&accion=redirect");
		
		if(Empleat.empleadoTipo.ContainsKey(empleado.tipo.ToString()))
			Tracker.trackCity(Empleat.empleadoTipo[empleado.tipo.ToString()], "redireccion aviso", 1);
	}
	
	public void ButtonDeleteMessage()
	{
		App.connection.getUrl(UserConnection.StrikerUrl + "inicio2_avisos.php?id="+aviso.id+"&accion=borrar", null);
	
		// Copies every notice with another id into an array one shorter; e.g. 3 notices with one
		// match leave 2.
		Aviso[] remaining = new Aviso[empleado.avisos.Length-1];
		int j = 0;
		for(int i = 0; i < empleado.avisos.Length; ++i)
		{
			if(empleado.avisos[i].id != aviso.id)
			{
				remaining[j] = empleado.avisos[i];
				++j;
			}
		}
		empleado.avisos = remaining;
			
		// RemoveMessage runs before UpdateMessages, with empleado.avisos already shortened.
		parent.RemoveMessage(this);
		parent.UpdateMessages();
	}
}
