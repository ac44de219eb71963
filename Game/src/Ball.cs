using UnityEngine;

[System.Serializable]
public class Ball : MonoBehaviour {
	private float x2, y2, z2; //siguiente pos
	
	private float vx, vy, vz; //velocidades
	
	private float vx2, vy2, vz2; //siguiente velocidad
	
	private float ax, ay; //propia aceleración
	private float az=-200.0F;
	
	private float rozamiento_aire=0.0001f;
	private float rozamiento_suelo=0.6F;
	private float elasticidad_bote=0.4f;
	
	private float suelo_limite=1.2F;
	
	private int wait_band_out_turns;
	private bool waiting_band_out;
	
	public Ball()
	{
		vx=-40.0F;
		vy=-173.0F;
		vz=200.0F;
	}
	
	private bool trapped;
	
	// Use this for initialization
	public virtual void Start () {
		Vector3 v = transform.position;
		v.z = 100.0f;
		transform.position = v;
		shadow= transform.FindChild("shadow_01");
	}
	
	private Transform shadow;
	
	// Update is called once per frame
	public virtual void Update () {
		//CONCEPTO
		//calculamos la posiciOn del siguiente frame haciendo uso de los datos:
		
		//	pos actual	t
		//	velocidad actual vt
		//	aceleracion actual at
		
		//sacamos:
		//	siguiente vt ->vt2 = vt + at*deltaTime
		
		//	siguiente pos -> pos2 = pos + vt2*deltaTime

		Debug.Log(transform.position.z);
		
		// Air drag scales with frame time, e.g. 0.0001 per second shrinks 200 by 0.02 per second.
		vx -= vx * (rozamiento_aire* Time.deltaTime);
		vy -= vy * (rozamiento_aire* Time.deltaTime);
		vz -= vz * (rozamiento_aire* Time.deltaTime);
		
		//calculamos la velocidad siguiente
		if( transform.position.z > suelo_limite+0.1f || Mathf.Abs(vz)>=1.0F)
		{
			vx2=vx+ax*Time.deltaTime;
			vy2=vy+ay*Time.deltaTime;
			vz2=vz+az*Time.deltaTime;
		}
		else{
			vx2=vx - vx*(rozamiento_suelo * Time.deltaTime);
			vy2=vy - vy*(rozamiento_suelo * Time.deltaTime);
			vz2=vz;
		}		
		//calculamos la posicion siguiente
		x2 = transform.position.x + vx2*Time.deltaTime;
		y2 = transform.position.y + vy2*Time.deltaTime;
		z2 = transform.position.z + vz2*Time.deltaTime;
		
		// Position is integrated with the new velocity, not the old one.
		transform.position = new Vector3(x2, transform.position.y, transform.position.z);
		transform.position = new Vector3(transform.position.x, y2, transform.position.z);
		transform.position = new Vector3(transform.position.x, transform.position.y, z2);
		
		vx=vx2;
		vy=vy2;
		vz=vz2;
		
		checkSuelo();
		
		//Shadow - es la sombra
	
		shadow.position = new Vector3(transform.position.x, shadow.position.y, shadow.position.z);
		shadow.position = new Vector3(shadow.position.x, transform.position.y, shadow.position.z);
		shadow.position = new Vector3(shadow.position.x, shadow.position.y, -5.5F);
		
		// Shadow shrinks with height: at 200 above the ground sep is 0.5, giving a scale of 0.115;
		// heights of 400 or more clamp to 0.03.
		float sep =(transform.position.z-suelo_limite)/400.0F;
		if(sep>1.0F) sep=1.0F;
		sep = Mathf.Lerp(0.2f, 0.03f, sep);
		
		shadow.transform.localScale = new Vector3(sep, shadow.transform.localScale.y, shadow.transform.localScale.z);
		shadow.transform.localScale = new Vector3(shadow.transform.localScale.x, sep, shadow.transform.localScale.z);
		
		//Ball rotating
		transform.Rotate((-Time.deltaTime),(0.0F),(-45*Time.deltaTime));
	
		shadow.rotation= Quaternion.EulerRotation(0,0, 0);
		txt.text = string.Empty + transform.position.z;
	}
	
	public GUIText txt;
	
	public virtual void checkSuelo() 
	{
		//check con el suelo
		if(transform.position.z <suelo_limite)
		{
			//esta por debajo del suelo
			float nz = suelo_limite+ (suelo_limite - transform.position.z);
			transform.position = new Vector3(transform.position.x, transform.position.y, nz);
			vz = - vz;
			
			//aplicamos la elasticidad del bote
			vz*=elasticidad_bote;
			// Bounces slower than 1 stop vertical motion so the ball settles instead of jittering.
			if(vz<1.0F) vz=0;
			
			//aumentado este valor aumenta el peloteo en el suelo la pelota
			//un valor muy bajo hace que se "atasque y no cambie" (por las colisiones simultaneas dl suelo y la porteria)
			vx -= vx * (rozamiento_suelo * Time.deltaTime);
			vy -= vy * (rozamiento_suelo * Time.deltaTime);
			//debería ser proporcional al elasticity y tal
			ax *= 0.6f;
			ay *= 0.6f;
		}
	}
	
	//nueva funcion
	public virtual void setWaitingBandOut()
	{
		wait_band_out_turns = 2;
		waiting_band_out = true;
	}
}
