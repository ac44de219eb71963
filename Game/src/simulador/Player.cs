using System;

namespace simulador
{
/// <summary>
/// Outfield player: holds per-turn motion state, ball possession, fouls and cards, and match
/// statistics.
/// </summary>
public class Player : StaticGameObject
{
	public const int ROL_GOALKEEPER=1;
	public const int ROL_DEFENDER = 2;
	public const int ROL_MIDFIELDER = 3;
	public const int ROL_STRIKER = 4;
	
	/// <summary>
	/// Action values index the first level of sprites. BAND and WAIT_BAND map to the last two rows;
	/// WAIT_BAND (8) uses the row labelled EXECUTING BANDS.
	/// </summary>
	public const int STOPPED=0;
	public const int RUNNING=1;
	public const int JUMPING=2;
	public const int SHOOTING=3;
	public const int TACKLE=4;
	public const int CELEBRATION=5;
	public const int ONFLOOR=6;
	
	public const int BAND=7;
	public const int WAIT_BAND=8;

    /// <summary>
    /// Direction values index the second level of sprites, so this order must match the row order
    /// there.
    /// </summary>
    public const int WEST = 0;
    public const int EAST = 1;
    public const int SOUTH = 2;
    public const int NORTH = 3;
    public const int NORTHEAST = 4;
    public const int NORTHWEST = 5;
    public const int SOUTHEAST = 6;
    public const int SOUTHWEST = 7;
    public const int inchoriz = 5;
    public const int incdiag = 4;
	public const int size_tile_x=23;
	public const int size_tile_y=47;
	
	public bool is_offside = false;
	public bool is_offside_pase = false;
	public int _rol;
	public int banda;
	internal int _action;
	internal int _direction;
	internal int _last_direction;
	internal int _num;
	public int _equipo;
	public float _xdest;
	public float _ydest;
	public float _xdestfinal;
	public float _ydestfinal;
    protected internal bool has_ball;
	public bool controled;
	public bool has_touched_ball =false;
	
	public float distancia_rival;
	public float distancia_balon = 0;
	public Player rival_cercano;
	public float x_start;
	public float y_start;
	public float tackle_force;
	public  int ha_chutado;
	
	public float vx;
	public float vy;
	public float vz;
	
	public float xmin;
	public float xmax;
	public float ymin;
	public float ymax;
	public bool expulsado;
	public bool sustituido;

    private PlayersFilter filtros;
    internal Maths.Point p1;
    internal Maths.Point p2;
	internal Cillinder cil;
    internal int last_sprite = 0;
    public int ha_perdido_balon = 0;
    private bool commited = false;
	
	/* atributos importantes */
	internal float radio_control_ball;
	internal float altura_control_ball;
    public PlayerPreferences prefs;
    public int valoracion = 0;
    public int titular = 0;
    public int minutos = 0;
    public int goles = 0;
    public int asistencias = 0;
    public int tiros_ok = 0;
    public int tiros_total = 0;
    public int pases_ok = 0;
    public int pases_total = 0;
    public int recuperaciones = 0;
    public int perdidas = 0;
    public int faltas = 0;
    public int rojas = 0;
    public int amarillas = 0;
    public int goles_encajados = 0;
    public int fuera_de_juego = 0;
    public int semanas_lesion = 0;

    public int turnos_empujado = 0;
    public int max_turnos_empujado;
    public Player player_empujando = null;
    public bool marcado = false;  // esto es para poder pasar (un delantero marcado que la mayoria estan parados en call for pass)

    public int next_action;
    public int next_dest_x;
    public int next_dest_y;

    public float aceleracion;  // este parametro esta calculado en el constructor, es constante
    public float penalizacion_con_balon;  // y este tambien
    public float turnos_parado = 0;  // ^
    public int instanceType;
    public int sound_falta = 4;
    public int sound_tackle = 10;

    
	public Player(int x, int y) : base(x, y)
	{
		instanceType=INSTANCE_PLAYER;
	}
	/// <summary>
	/// The roaming box is the start position ±150 in x and ±200 in y, clipped to the pitch.
	/// </summary>
	public  Player(int x0, int y0, int rol, int equipo, PlayerPreferences pprefs, int b): base(x0, y0)
    {
		instanceType=INSTANCE_PLAYER;
		banda=b;
		prefs = pprefs;
		// Resistencia 99 gives a limit of 33 turns of being pushed before falling.
		max_turnos_empujado = (int)prefs.resistencia/3;
		cil= new Cillinder(0, 0, 0, 0, 0, 0, 0, 0, 0);
        p1 = new Maths.Point(0, 0);
        p2 = new Maths.Point(0, 0);
        filtros = new PlayersFilter();
		softness_factor = 0.2f;
			
		x = x0;
        y = y0;
        xmin = x - 150;
        if (xmin < 0) xmin = 0;
        xmax = x + 150;
        if (xmax > GameStates.MAXX) xmax = GameStates.MAXX;
        ymin = y - 200;
        if (ymin < 0) ymin = 0;
        ymax = y + 200;
        if (ymax > GameStates.MAXY) ymax = GameStates.MAXY;

        _xdest = x;
        _ydest = y;
        x_start = x;
        y_start = y;
        tiros_ok = 0;
        tiros_total = 0;
        _rol = rol;
        _action=STOPPED;
	    _direction=SOUTH;
        _last_direction = SOUTH;
        _equipo=equipo;
		// With tecnica 99 the control radius is 14 and height 20; with 0 they are 2 and 2. This
		// relies on tecnica being a float, otherwise the division is an integer one.
		radio_control_ball=14-12*(1-prefs.tecnica/99);
		altura_control_ball=20-18*(1-prefs.tecnica/99);
        sound_bota = 1;

        // The cast applies after the division, so a float regate gives a smooth 0.2..0.8. E.g.
        // regate 49.5 adds 0.3, giving 0.5.
        aceleracion = 0.2f + 0.6f * (float)(prefs.regate / 99);
        aceleracion += prefs.cambio_de_ritmo / 10.0f;

        // Tecnica 99 gives 1.0 and tecnica 0 gives 1.8, reduced by correr_con_balon/5. This is
        // subtracted from the step length while carrying the ball.
        penalizacion_con_balon = 1.0f + 0.8f * ((99.0f - prefs.tecnica) / 99);
        penalizacion_con_balon -= prefs.correr_con_balon / 5.0f;
    }
	/// <summary>
	/// Indexed [action][direction]. Each entry is: sprite column, sprite row, frame count, x step,
	/// y step, frames before the action ends. Column 3 of the EAST row is the base speed read in
	/// updateStatus.
	/// </summary>
	private readonly static int[][][] sprites = new int[][][] {
		/* STOPPED */ new int[][] {
			/*west*/ new int[] {7, 0, 1, 0, 0, 4},// x spr, y spr, num sprs, x_d, y_d, duración
			/*east*/ new int[] {1, 0, 1, 0, 0, 4},
			/*south*/ new int[] {0, 0, 1, 0, 0, 4},
			/*north*/ new int[] {3, 0, 1, 0, 0, 4},
			/*northeast*/ new int[] {5, 0, 1, 0, 0, 4},
			/*northwest*/ new int[] {4, 0, 1, 0, 0, 4},
			/*southeast*/ new int[] {2, 0, 1, 0, 0, 4},
			/*southwest*/ new int[] {6, 0, 1, 0, 0, 4}
		},
		/* RUNNING */ new int[][] {
			/*west*/ new int[] {0, 1, 4, -5, 0, 4},
			/*east*/ new int[] {0, 2, 4, 5, 0, 4},
			/*south*/ new int[] {0, 3, 4, 0, 5, 4},
			/*north*/ new int[] {0, 4, 4, 0, -5, 4},
			/*northeast*/ new int[] {0, 5, 4, 4, -4, 4},
			/*northwest*/ new int[] {0, 6, 4, -4, -4, 4},
			/*southeast*/ new int[] {0, 7, 4, 4, 4, 4},
			/*southwest*/ new int[] {0, 8, 4, -4, 4, 4},
		},
		/* JUMPING */ new int[][] {
			/*west*/ new int[] {0, 9, 8, -3, 0, 4},
			/*east*/ new int[] {0, 10, 8, 3, 0, 4},
			/*south*/ new int[] {0, 11, 8, 0, 3, 4},
			/*north*/ new int[] {0, 12, 8, 0, -3, 4},
			/*northeast*/ new int[] {0, 13, 8, 3, -3, 4},
			/*northwest*/ new int[] {0, 14, 8, -3, -3, 4},
			/*southeast*/ new int[] {0, 15, 8, 3, 3, 4},
			/*southwest*/ new int[] {0, 16, 8, -3, 3, 4},
		},
		/* SHOOTING */ new int[][] {
			/*west*/ new int[] {0, 17, 3, 0, 0, 4},
			/*east*/ new int[] {0, 18, 3, 0, 0, 4},
			/*south*/ new int[] {0, 19, 3, 0, 0, 4},
			/*north*/ new int[] {0, 20, 3, 0, 0, 4},
			/*northeast*/ new int[] {0, 21, 3, 0, 0, 4},
			/*northwest*/ new int[] {0, 22, 3, 0, 0, 4},
			/*southeast*/ new int[] {0, 23, 3, 0, 0, 4},
			/*southwest*/ new int[] {0, 24, 3, 0, 0, 4},
		},
		/* TACKLE */ new int[][] {
			/*west*/ new int[] {3, 17, 2, -6, 0, 6},
			/*east*/ new int[] {3, 18, 2, 6, 0, 6},
			/*south*/ new int[] {3, 19, 2, 0, 6, 6},
			/*north*/ new int[] {3, 20, 2, 0, -6, 6},
			/*northeast*/ new int[] {3, 21, 2, 5, -5, 6},
			/*northwest*/ new int[] {3, 22, 2, -5, -5, 6},
			/*southeast*/ new int[] {3, 23, 2, 5, 5, 6},
			/*southwest*/ new int[] {3, 24, 2, -5, 5, 6},
		},
		/* CELEBRATION */ new int[][] {
			/*west*/ new int[] {4, 1, 4, 0, 0, 4},
			/*east*/ new int[] {4, 2, 4, 0, 0, 4},
			/*south*/ new int[] {4, 3, 4, 0, 0, 4},
			/*north*/ new int[] {4, 4, 4, 0, 0, 4},
			/*northeast*/ new int[] {4, 5, 4, 0, 0, 4},
			/*northwest*/ new int[] {4, 6, 4, 0, 0, 4},
			/*southeast*/ new int[] {4, 7, 4, 0, 0, 4},
			/*southwest*/ new int[] {4, 8, 4, 0, 0, 4},
		},
		/* ON FLOOR */ new int[][] {
			/*west*/ new int[] {5, 17, 1, 0, 0, 12},
			/*east*/ new int[] {6, 17, 1, 0, 0, 12},
			/*south*/ new int[] {5, 17, 1, 0, 0, 12},
			/*north*/ new int[] {6, 17, 1, 0, 0, 12},
			/*northeast*/ new int[] {6, 17, 1, 0, 0, 12},
			/*northwest*/ new int[] {6, 17, 1, 0, 0, 12},
			/*southeast*/ new int[] {5, 17, 1, 0, 0, 12},
			/*southwest*/ new int[] {5, 17, 1, 0, 0, 12},
		},
		/* WAIT BAND */ new int[][] {
			/*west*/ new int[] {5, 19, 3, 0, 0, 4},
			/*east*/ new int[] {5, 18, 3, 0, 0, 4},
			/*south*/ new int[] {5, 19, 3, 0, 0, 4},
			/*north*/ new int[] {5, 18, 3, 0, 0, 4},
			/*northeast*/ new int[] {5, 18, 3, 0, 0, 4},
			/*northwest*/ new int[] {5, 19, 3, 0, 0, 4},
			/*southeast*/ new int[] {5, 18, 3, 0, 0, 4},
			/*southwest*/ new int[] {5, 19, 3, 0, 0, 4},
		},
		/* EXECUTING BANDS */ new int[][] {
			/*west*/ new int[] {5, 19, 1, 0, 0, 4},
			/*east*/ new int[] {5, 18, 1, 0, 0, 4},
			/*south*/ new int[] {5, 19, 1, 0, 0, 4},
			/*north*/ new int[] {5, 18, 1, 0, 0, 4},
			/*northeast*/ new int[] {5, 18, 1, 0, 0, 4},
			/*northwest*/ new int[] {5, 19, 1, 0, 0, 4},
			/*southeast*/ new int[] {5, 18, 1, 0, 0, 4},
			/*southwest*/ new int[] {5, 19, 1, 0, 0, 4},
		}
	};

    public static int INSTANCE_PLAYER = 0;
    public static int INSTANCE_KEEPER = 1;
    /// <summary>
    /// -1000 means "keep this coordinate". The y roaming box here is ±250, not the ±200 used in the
    /// constructor.
    /// </summary>
    public virtual void setIdTeam(int new_team, int x0, int y0)
    {
        _equipo = new_team;
		if (x0 != -1000) {
			x = x0;
            xmin = x - 150;
            if (xmin < 0) xmin = 0;
            xmax = x + 150;
            if (xmax > GameStates.MAXX) xmax = GameStates.MAXX;
            _xdest = x;
			x_start = x;
		}
		if (y0 != -1000) {
			y = y0;
            ymin = y - 250;
            if (ymin < 0) ymin = 0;
            ymax = y + 250;
            if (ymax > GameStates.MAXY) ymax = GameStates.MAXY;
            _ydest = y;
			y_start = y;
		}
    }

	public virtual int Action
	{
		set
		{
            if (value == _action)
                return;
            // Once in JUMPING, SHOOTING, TACKLE, ONFLOOR or BAND, only CELEBRATION can replace the
            // action; anything else waits until the sprite cycle resets to STOPPED.
            if (this._action != RUNNING && this._action != STOPPED && this._action != CELEBRATION && this._action != WAIT_BAND && value != CELEBRATION)
                return;  // si esta chutando o una falta no se puede cambiar la accion (me lo he inventado)

            if (value == TACKLE)
                has_touched_ball = false;
			// Restarting the frame counter also restarts the duration timer of the new action.
			_num=0;
			_action = value;
            if (_action == ONFLOOR)
                Sounds.addAudio(sound_falta, 0.4f);
            else if (_action == TACKLE)  // EN TACKLE CUANDO SE INVOCA SE APLICA SET DESTINATION Y SE CAMBIA LA ACCION A RUNNING -> CARRERA INUTIL
                Sounds.addAudio(sound_tackle, 0.05f);
        }
	}
	
	public virtual int Direction
	{
		set
		{
			_direction=value;
		}
	}
	
	/// <summary>
	/// Splits the plane into 8 sectors using tan 60° ≈ 1.732. A slope under 1/1.732 is horizontal,
	/// over 1.732 is vertical, and anything between is diagonal. A zero vector gives SOUTH.
	/// </summary>
	public virtual int getDirection(float incx, float incy)
	{
		if(incx>=0)
		{
			if(incy>=0)
			{
				if(incy<(incx/1.732f))
					return EAST;
				else
					if(incy>=(incx*1.732f))
					return SOUTH;
								else
					return SOUTHEAST;
			}
			else
			{
				if(Math.Abs(incy)<(incx/1.732f))
					return EAST;
				else
					if(Math.Abs(incy)>=(incx*1.732f))
					return NORTH;
								else
					return NORTHEAST;
			}
		}
		else
		{
			if(incx<0)
			{
				incx=Math.Abs(incx);
				if(incy>=0)
				{
					if(incy<(incx/1.732f))
						return WEST;
					else
						if(incy>=(incx*1.732f))
						return SOUTH;
										else
						return SOUTHWEST;
				}
				else
				{
					if(Math.Abs(incy)<(incx/1.732f))
						return WEST;
					else
						if(Math.Abs(incy)>=(incx*1.732f))
						return NORTH;
										else
						return NORTHWEST;
				}
			}
		}
		return SOUTH;
	}
	/// <summary>
	/// A move under 5 units is treated as arriving, so the player is set to STOPPED instead of
	/// running.
	/// </summary>
	public virtual void setDestination(float xd, float yd)
	{
        if (_action != RUNNING && _action != STOPPED)
            return;  // no se puede cambiar la accion si se esta chutando, recibiento falta etc
		if(expulsado)
			return;
		
		_xdest=xd;
		_ydest=yd;
        float modulo = Maths.module(x, y, _xdest, _ydest);
        if (modulo > 5) Action = RUNNING; else Action = STOPPED;
	}
	
	public virtual bool Stopped
	{
		get
		{
			return _action == STOPPED;
		}
	}

    /*
	 * CALCULAR EN BASE AL PLAYER EN POSESIÓN Y SI ESTÁ  LEJOS PORQUE AUMENTA LA DISTANCIA
	 */
	public virtual bool hasBall(BallGameObject ball){
        // en esta funcion el jugador que tiene el balon me gusta dejar solo uno

        if (GameStates.player_has_ball != null && GameStates.player_has_ball.instanceType == INSTANCE_KEEPER && ((Keeper)GameStates.player_has_ball).hasBall(ball)) {
            if (GameStates.player_has_ball == this)
                return true;
            this.has_ball = false;
            return false;
        }

		if (ha_perdido_balon > 0 || this._action == ONFLOOR || this.ha_chutado > 0) { // lo de ha_chutado >0 hace que el que chuta no pueda robarle el balon al gol o a un central etc
			this.has_ball = false;
			return false;
		}
        if (GameStates.player_has_ball != null && GameStates.player_has_ball == this)
        {
            this.has_ball = true;
            return true;
        }
		float bvabsolute = (float) Math.Sqrt(Math.Pow(ball.vx,2) + Math.Pow(ball.vy,2));
		// Ball speed above 81 per turn (9*9) counts as a shot, so it cannot be trapped.
		if (bvabsolute > 9*9) // si la pelota va muy rapido no tiene el balon -> es un chut
        {
            has_ball = false;
            return false;
        }
		
		float distance = 14;  // distancia normal para coger un balon
		// A player trying to take the ball from its holder, other than by a tackle, needs to be
		// within 10 instead of 14.
		if (GameStates.player_has_ball != null && _action != TACKLE && GameStates.player_has_ball != this && GameStates.player_has_ball.hasBall(ball)) {// si uno ya tiene el balon no se lo debe quitar el otro (le pasará lo mismo a el y no tiene sentido)
			distance = 10;
		}
        float AbsolutebvSprite = (float)(Math.Sqrt(Math.Pow(ball.vx, 2) + Math.Pow(ball.vy, 2)) / 4);
		// The allowed ball height drops as the ball speeds up. E.g. speed 40 gives 20-10, so the
		// ball must be at height 10 or lower. Waiting for a throw-in ignores height.
		bool ball_player_cond = (this.getManhatanDistance(ball) < distance && (ball.z <= (20 - AbsolutebvSprite) || _action == WAIT_BAND ));
		
		has_ball = ball_player_cond;
		// A successful tackle knocks the ball on at 1.5× the tackler's velocity. Both players are
		// then locked out for 10 turns through ha_perdido_balon and ha_chutado.
		if (ball_player_cond && _action == TACKLE) { // quitarle el balon (siempre que no ha chutado aun)
			GameStates.last_team_touch = _equipo;
            GameStates.last_player_touch = this;
            this.has_touched_ball = true;
            has_ball = false;
			GameStates.ball.vx = this.vx * 1.5f;
			GameStates.ball.vy = this.vy * 1.5f;
			GameStates.ball.vz = 3;
            this.ha_perdido_balon = 10;
			if (GameStates.player_has_ball != null) {
				GameStates.player_has_ball.ha_chutado = 10;
				// Calling this again with ha_chutado set clears the former holder's has_ball flag.
				GameStates.player_has_ball.hasBall(ball);
				GameStates.player_has_ball = null;
			}
		}
		return has_ball;
	}
	
	public virtual double getDistance(BallGameObject obj)
	{
		return Math.Sqrt(Math.Pow(this.x-obj.x,2)+Math.Pow(this.y-obj.y,2));
	}
    public virtual float getManhatanDistance(BallGameObject obj)
	{
		return Math.Abs(this.x - obj.x) + Math.Abs(this.y - obj.y);
	}
	public virtual float getDistance(Player obj)
	{
		return Maths.module(this.x, this.y, obj.x, obj.y);
	}
	public virtual float getManhatanDistance(Player obj)
	{
		return Math.Abs(this.x - obj.x) + Math.Abs(this.y - obj.y);
	}
    public virtual float getManhatanDistanceStart(Player obj)
    {
        return Math.Abs(this.x_start - obj.x_start) + Math.Abs(this.y_start - obj.y_start);
    }
	public virtual float getManhatanDistance(float x0, float y0, float x1, float y1) {
		return Math.Abs(x0 - x1) + Math.Abs(y0 - y1);
	}
	public virtual int getManhatanDistanceDestination(BallGameObject obj)
	{
		return (int)Maths.module(this.x, this.y, obj.destination_x, obj.destination_y);
	}

    #region Calculo del estado
	// PARA CADA PERSONA -- la posicion del balon se actualiza una sola vez por ciclo
	// actualiza estado que depende de las interaciociones con los demas objetos
	public virtual void updateStatus(long turno)
    {
		if(expulsado)
		{
            vx = 0;
            vy = 0;
            vz = 0;
            // LLEVARLOS EXPULSADOS FUERA DEL CAMPO
            x = 10000;
            y = 700;
            return;
		}
		commited=false;
		
		/* calcular rival mas cercano */
		distancia_rival = 1000000;
		Player[] p = filtros.reset().getJugadoresEquipo(1 - _equipo).Lista;
		if (p != null) {
			foreach (Player po in p)
			{
				float md = getManhatanDistance(po);
                // Rivals further towards the attacking goal are penalised ×10 for strikers and ×2
                // for others, so the nearest one ahead is preferred.
                if ((po._equipo == 0 && po.y < y) || (po._equipo == 1 && po.y > y))
                {  // para cuando ataca que vaya al rival mas adelantado y no al mas cercano
                    if (_rol == ROL_STRIKER)
                        md *= 10;
                    else
                        md *= 2;
                }
				if (md < distancia_rival)
                {
					distancia_rival = md;
					rival_cercano = po;
				}
			}
		}

		distancia_balon=getManhatanDistance(GameStates.ball);

        if (ha_chutado > 0)
            ha_chutado--;
        if (ha_perdido_balon > 0)
            ha_perdido_balon--;

        /* obtener incremento de X Y */
		float offset_velocidad=0;
		// The base step is the EAST x step of the current action, so STOPPED, SHOOTING and similar
		// actions start from 0.
		float basevelocidad = sprites[_action][EAST][3];
		if(_action== RUNNING)
			offset_velocidad=3;
        float bajonuloenergy = 1.8f;   // si esta a 0 de energia la velocidad es este valor asique ese es el minimo que ponemos a la velocidad base
        // Energy 0 takes 1.8 off the base step. E.g. RUNNING 5 at energy 0 gives 3.2, plus up to
        // ±1.5 from velocidad.
        basevelocidad -= bajonuloenergy * (1 - prefs.energia / 99);
        float absolute_incremento = basevelocidad + (offset_velocidad*(prefs.velocidad/99-0.5f));
		float incx = 0;
		float incy = 0;
        if (absolute_incremento > 0)
        {
            if (_action == TACKLE)
                absolute_incremento += prefs.entrada_deslizante / 3.0f;
            // This is integer division when agresividad is an int: values 0-49 give -1, 50-99 give
            // 0, and 100 gives +1.
            absolute_incremento += GameStates.teams[this._equipo].tactic.agresividad / 50 - 1;

            if (has_ball)
                absolute_incremento -= this.penalizacion_con_balon;

            if (_action == RUNNING && _rol == ROL_DEFENDER && GameStates.player_has_ball != null && this._equipo != GameStates.player_has_ball._equipo)
            {  // DEFENSA EN POSESION RIVAL -> que se acerque al jugador que tiene el balon también
                // fuerza extra en milesimas
                float fuerza = 2;  //es en milesimas (2 milesimas => 2 pixel extra)
                float absolute_extra = 0;
                // Slows defenders of a team whose rival has the ball, from 0 near their own goal
                // up to 2 half a pitch away, so they do not leave the line.
                if (_equipo == 0)
                    absolute_extra = (GameStates.MAXY - y - (GameStates.MAXY / 6)) * fuerza / ((2 * GameStates.MAXY / 6)); // maxy - y = 0 -> en la porteria  (mac_y / 6) -> justo delante de la porteria ^
                else
                    absolute_extra = (y - (GameStates.MAXY / 6)) * fuerza / ((2 * GameStates.MAXY / 6));
                if (absolute_extra > fuerza)
                    absolute_extra = fuerza;
                if (absolute_extra < 0)
                    absolute_extra = 0;
                absolute_incremento -= absolute_extra;
            }

            p1.x = x;
            p1.y = y;
            p2.x = _xdest;
            p2.y = _ydest;
            // Changes p1 in place. A null result means the player is already on the destination.
            Maths.Point siguiente = Maths.getNextPoint(p1, p2, absolute_incremento);
            if (siguiente == null) {
                incx = 0;
                incy = 0;
                x = _xdest;
                y = _ydest;
                Action = STOPPED;
            } else {
                consumirEnergia(0.07f);
                incx = siguiente.x - x;
                incy = siguiente.y - y;
            }
            // The direction comes from last turn's velocity, because vx/vy are only updated below.
            Direction = getDirection(vx, vy);
        } else {
            incx = 0;
            incy = 0;
        }
		_num++;
		// When the action's frame count runs out, one-shot actions fall back to STOPPED. RUNNING,
		// CELEBRATION and WAIT_BAND loop.
		if(_num >= sprites[_action][_direction][5])
		{
			has_touched_ball = false;  // desde hace 10 turnos no ha tocado el balon => no fallo la entrada o se llevo el balon en el tobillo o el chut se fue a la mierda etc
			_num=0;
			if (_action != RUNNING && _action != CELEBRATION && _action != WAIT_BAND) _action= STOPPED;
		}
		
		vz=0;
		if(_action == JUMPING)
			vz=4-_num;
		
		if(expulsado || sustituido)
		{
			incx=0;
			incy=0;
			vz=0;
			// LLEVARLOS EXPULSADOS FUERA DEL CAMPO
			x = 10000;
			y = 700;
		}

        // While running, velocity moves towards the target step by at most aceleracion per axis
        // each turn; other actions take the step at once.
        if (_action == RUNNING)
        {  // cuando estan corriendo la velocidad va aumentando hasta llegar a su velocidad
            if (vx > incx)
            {
                vx -= aceleracion;
                if (vx < incx)
                    vx = incx;
            }
            else
            {
                vx += aceleracion;
                if (vx > incx)
                    vx = incx;
            }
            if (vy > incy)
            {
                vy -= aceleracion;
                if (vy < incy)
                    vy = incy;
            }
            else
            {
                vy += aceleracion;
                if (vy > incy)
                    vy = incy;
            }
        }
        else
        {
            vx = incx;  // actualiza vx * velocidad + vx
            vy = incy;
        }
    }
    #endregion

    public virtual void consumirEnergia()
    {
        this.consumirEnergia(0.07f);
    }
    public virtual void consumirEnergia(float consumo_cantidad)
    {
        // Forma 99 costs 11% of the base amount and forma 0 costs 111%. The tactic scales it:
        // under 50 it is ×0.5..1, otherwise ×1..2 for float agresividad.
        float consumo = (110 - prefs.forma) * consumo_cantidad / 99;
        if (GameStates.teams[_equipo].tactic.agresividad < 50)  // ahorrar energía
        {
            consumo *= 0.5f + 1 * (GameStates.teams[_equipo].tactic.agresividad / 99);
        }
        else
        {
            consumo *= 2 * (GameStates.teams[_equipo].tactic.agresividad / 99);
        }
        prefs.energia -= consumo * (0.5f);
    }

    #region Actualizacion del estado
    // ACTUALIZA EL ESTADO DE LOS DIFERENTES OBJETOS
    public virtual void commitStatus(long turno, int game_state){
		// Called after every player's updateStatus. In game states other than 1, the position just
		// integrates velocity with no contact handling.
		if(expulsado || this.sustituido)
			return;
		if(game_state!=SceneGame.GAME_PLAYING)
		{
            x = x + vx;
            y = y + vy;
			return;
		}		
		float incx = x + vx;
		float incy = y + vy;
		if (_action == RUNNING || _action == TACKLE || _action == JUMPING) { // tacklin
            foreach (var item in GameStates.teams[1 - _equipo].main_players)
            {
                float md = getManhatanDistance(item.x, item.y, this.x, this.y);
                // Contact radius is 18 in Manhattan distance, with height ignored.
                if (md < 18)
                {  // dos jugadores chocan!!! ole! (no tiene en cuenta z con lo que chocan por el aire)
                    if (!commited)
                    {
                        if (_action == RUNNING && (item._action == RUNNING || item._action == STOPPED))
                        {
                            // dos corriendo no se pueden sobrepasar (cuando el otro se mueva en la misma direccion los dos  y cuando se muevan en direccion contraria chocan (masa efectiva simplificada posiblemente en el futuro)
                            float md_antes = getManhatanDistance(item.x, item.y, this.x, this.y);
                            float md_despues = getManhatanDistance(item.x + item.vx, item.y + item.vy, incx, incy);
                            // Only when both runners are closing in are their velocities averaged.
                            // The opponent is then marked commited and records this player as the
                            // one pushing, which empujado uses.
                            if (md_despues < md_antes)
                            {  // teniendo en cuenta la velocidad pueden menos o igual (igual = se paran), cambio fisicamente determinista (todo se puede calcular)
                                // al hacer esto tambien estan apretandose (cantidad de movimiento lineal) - la suma de los dos se busca
                                vx = (vx + item.vx) / 2.0f;
                                vy = (vy + item.vy) / 2.0f;
                                item.vx = vx;
                                item.vy = vy;
                                // el compañero de al lado simula un poco el hecho de estar corriendo al principio tambien -> se para poco a poco
                                item.player_empujando = this;  // el que empuja ahora será tacleado si el cuerpo a cuerpo lo gana
                                item.commited = true;  // el que apretado
                                this.commited = true;  // el que corre
                            }
                        }
                        else if (_action == RUNNING && item._action == JUMPING)
                        {
                            // cogiendo efecto lineal (la misma velocidad)
                            item.vx = vx;
                            item.vy = vy;
                            item.commited = true;
                            this.commited = true;
                        }
                    }
                    // entrada treman -> falta
                    if (md < 10 && this._action == TACKLE)
                    {
                        item.Action = ONFLOOR;

                        GameStates.player_recibe_falta = item;

                        if (!this.has_touched_ball && !GameStates.ha_habido_falta && item.ha_chutado == 0)
                        {  // tocarlo antes que el chute + otro jugador que saca falta por el water - si se hundio el chut en el agua (casquillo metaforico) no es falta
                            GameStates.faultPositionX = item.x;
                            GameStates.faultPositionY = item.y;

                            GameStates.ha_habido_falta = true;
                            GameStates._equipo_falta = this._equipo;
                            GameStates.player_falta = this;
                            faltas++;
                        }

                    }
                }
            }

            Keeper portero_contrario = GameStates.teams[1 - _equipo].keeper;
            float distancia_portero = getManhatanDistance(portero_contrario.x, portero_contrario.y, incx, incy); 
            // Running into the opposing keeper stops this player completely instead of moving the
            // keeper.
            if (distancia_portero < 18 && !commited)
            {
                // mover de tal manera que no se pueda mover
                float antes = getManhatanDistance(portero_contrario.x, portero_contrario.y, x, y);  // tambien influye la distancia al area (si no existiese la regla)
                float depues = getManhatanDistance(portero_contrario.x + portero_contrario.vx, portero_contrario.y + portero_contrario.vy, incx, incy);
                if (depues < antes)
                {  // es posible apretar/tapar al portero y frenar su velocidad
                    this.vx = 0;  // parado como portero frenando disco
                    this.vy = 0;
                    commited = true;  // el que corre
                    player_empujando = portero_contrario;  // se empuja o empuja
                }
            }
		}

        correctVYtoAvoidOffside();
        
        // actualiza la posición del jugador
        x = x + vx;
        y = y + vy;
    }

    /// <summary>
    /// When the controlled teammate has the ball and moves the same vertical way, a player behind
    /// the rivals' last line copies its vy, so as not to run ahead into offside.
    /// </summary>
    private void correctVYtoAvoidOffside()  // esto es para que no haya fuera de juego pues el jugador de la defensa quiere ir a la posicion que le corresponde pero algunos lo hacen mejor que otros y fallan y hacen goleadas malas (evidentemente la idea es que no siga a los atacantes)
    {
        // ^en el caso de la izquierda otros se lo corregirán a el^
        if (Math.Abs(vy) < 1)
            return;
        if (this.controled || SceneGame.game_state != SceneGame.GAME_PLAYING)  // si es controlado solo pide paso al teclado -> no es necesario esto
            return;
        Player controlado = GameStates.teams[_equipo].player_controlado;
        if (Math.Sign(vy) != Math.Sign(controlado.vy))  // va en la misma direccion que el
            return;
        if (!controlado.has_ball)  // si no tiene el balon es que todavía no hay fuera de juego es imposible mirarse a él -> si que las hay el equipo se desajusta pero todos chupan culo
            return;

        bool is_defense = false;
        bool is_attacking_me = false;
        if (this._equipo == 0)
        {
            if (controlado.y < 690f && this.y < GameStates.teams[_equipo].min_y_rival)
            {  // sin estos dos if si es adelantado va a corregirse cuando sea ya esta correcto no hay masada
                is_defense = true;
                if (this.y < controlado.y)
                    is_attacking_me = true;
            }
        }
        else  // equipo 1
        {
            if (controlado.y > 690f && this.y > GameStates.teams[this._equipo].min_y_rival)
            {
                is_defense = true;
                if (this.y > controlado.y)
                    is_attacking_me = true;
            }
        }

        if (is_attacking_me || !is_defense)
            return; // me esta atacando -> defensa

        float extra = Math.Abs(controlado.y - this.y);

        // Only players within 80 vertically of the controlled player are corrected.
        if (extra > 80)
            return;

        // la distancia de yrival es mayor o igual y va en la misma direccion y yo me quiero desplazar desde vy me quedo todo el rato igual que el -> CORRECCION
        // jugador de la defensa -> va a igualar su posicion a la del jugador controlado (descontando la distancia que hay)
        this.vy = controlado.vy;
    }

    // si lleva demasiados turnos empujado cae al suelo y puede haber falta del que empuja
    public virtual void empujado()
    {
        // Call after commitStatus. Being commited more than max_turnos_empujado turns in a row
        // floors the player.
        if (commited)
        {
            turnos_empujado++;
            if (turnos_empujado > max_turnos_empujado)
            {
                Action = ONFLOOR;
                if (player_empujando != null && player_empujando.instanceType != INSTANCE_KEEPER && getDistance(GameStates.ball) < 40)
                {
                    int r = (int)(100 * Maths.random());
                    // Within 40 of the ball, a foul is given with about 20% chance, less by
                    // experiencia/10000.
                    int probFalta = 20 - (int)(player_empujando.prefs.experiencia / 10000);
                    if (r < probFalta)
                    {
                        GameStates.faultPositionX = x;
                        GameStates.faultPositionY = y;
                        GameStates.player_recibe_falta = this;
                        GameStates.ha_habido_falta = true;
                        GameStates._equipo_falta = player_empujando._equipo;
                        GameStates.player_falta = player_empujando;
                        player_empujando.faltas++;
                    }
                }
                turnos_empujado = 0;
            }
        }
        else
        {
            turnos_empujado = 0;
        }
    }

    #endregion
    #region metodos Cillinder
    /// <summary>
    /// Collision box of ±10 in x and y and 28 high. It rises by up to 4 during a jump and drops to
    /// 5 high when on the floor.
    /// </summary>
    public override Cillinder Cillinder
    {
        get
        {
            float cz = 0;
            if (_action == JUMPING)
            {
                // capaz de saltar 
                cz = _num < 4 ? _num : 8 - _num;
            }

            cil.x1 = x - 10;
            cil.x2 = x + 10;
            cil.y1 = y - 10;
            cil.y2 = y + 10;
            cil.z1 = cz;
            cil.z2 = cz + 28;  // 28 el cilindro entero -> ni cabecear, ni salvar disco por alto
            cil.vx = vx;
            cil.vy = vy;
            cil.vz = vz;

            if (_action == ONFLOOR)
                cil.z2 = cz + 5;
            return cil;
        }
    }
    #endregion
    /// <summary>
    /// Offside needs: the controlled rival not holding the ball, the same team touching twice, this
    /// player not the last to touch, and this player beyond the halfway y of 690, the rivals' last
    /// line and the ball's position when kicked.
    /// </summary>
    public virtual void updateOffside(float min_y_rival)
    {
        this.is_offside = false;
        float YBallPositionWhenKicked = GameStates.YBallPositionWhenKicked;
        if (GameStates.teams[1 - _equipo].player_controlado != null && GameStates.teams[1 - _equipo].player_controlado.has_ball)
        {  // si el que manda tiene el balon no hay fuera de juego!!
            return;  // si sigue mandando no se la debe curar
        }

        if (GameStates.last_team_touch != GameStates.last_last_team_touch)
        {
            return;
        }
        if (GameStates.last_field_player_touch == this)
        {
            return;
        }

        // dependiendo de y exacta y rival esta mas adelantado -> es fuera de juego
        if (min_y_rival > 0)
        {
            if (_equipo == 0)
            {
                if (y < 690f && y < min_y_rival && y < YBallPositionWhenKicked)
                {
                    is_offside = true;
                }
            }
            else
            {
                if (y > 690f && y > min_y_rival && y > YBallPositionWhenKicked)
                {
                    is_offside = true;
                }
            }
        }
    }


    public virtual int SpritePosition
    {
        get
        {
            int num = _num;
            int action = _action;
            // Holds on the last frame once _num passes the frame count. The sheet is 8 sprites
            // wide.
            if (num >= sprites[_action][_direction][2])
                num = sprites[_action][_direction][2] - 1;
            int xSprite = sprites[action][_direction][0] + num;
            int ySprite = sprites[action][_direction][1];
            return ySprite * 8 + xSprite;
        }
    }
	
	/* retorna el tarjeta mostrada 0-ninguna; 1-amarilla; 2-roja */
	public virtual int updateCards(bool isPenalty, bool isInjury, long real_time)
    {
		// r falls in 0..999 for a clean team and its range widens with the team's cards, so
		// further cards become less likely. E.g. 1 red gives 0..1999.
		int r = (int)Math.Floor(Maths.random()*1000*((GameStates.teams[_equipo].rojas+GameStates.teams[_equipo].amarillas/2)+1));
		int tarjeta_mostrada = 0;
		int amonestacion_normal = 50;
		int expulsion_normal = 5;
		int injuryModifierAgains = 1;

        int experiencia = (int) (prefs.experiencia / 1000);

        if (_equipo == 0 && y > 1035)  // ultimo cuarto del campo de la segunda parte que juega a favor
            injuryModifierAgains += 1;
        else if (_equipo == 1 && y < 345)
            injuryModifierAgains += 1;

            if (isPenalty)
			injuryModifierAgains++;
		if (isInjury)
			injuryModifierAgains++;
        // Every 30 units of real_time raise the card odds by one more step.
        injuryModifierAgains += (int)(real_time / 30);

        // A player with no yellow and 3 or more fouls gets +50 on both thresholds.
        int faltas_sospechosos = (this.amarillas == 0 && this.faltas >= 3) ? 50 : 0; 

        // Red if r < 5×modifier + suspicion − experience; otherwise yellow if r < 50×modifier +
        // suspicion − experience. E.g. modifier 2, no suspicion or experience gives 10 and 100 out
        // of 1000.
        if (r < expulsion_normal * injuryModifierAgains + faltas_sospechosos - experiencia) {  // expulsion es una parte de la suerte y otra parte de la suerte -> ambas inversamente proporcionales a tener una expulsion
			rojas++;
            GameStates.teams[_equipo].rojas++;
			tarjeta_mostrada = 2;
			expulsado=true;
		} else if (r < amonestacion_normal * injuryModifierAgains +  faltas_sospechosos - experiencia) {
            amarillas++;
            GameStates.teams[_equipo].amarillas++;
            tarjeta_mostrada = 1;
            // A second yellow sets expulsado, the same as a red, but only the rojas counters count
            // reds.
            if (amarillas >= 2)
            {
                expulsado = true;  // no le echa fuera pero no puede jugar mas
            }
        }
		return tarjeta_mostrada;
	}

    /// <summary>
    /// Copies the position and role of p, resets the destination, and recalculates the averages for
    /// p's playing position.
    /// </summary>
    public virtual void changePlayer(Player p)  // cambiar posicion destino por si el partido esta en progreso y es necesario
    {
        this._equipo = p._equipo;
        this.x = p.x;
        this.y = p.y;
        _rol = p._rol;
        banda = p.banda;
        prefs.lineup = p.prefs.lineup;
        this._xdest = x;
        this._ydest = y;
        this.x_start = p.x_start;
        this.y_start = p.y_start;
        prefs.updateAverages(p.prefs.playing_pos);
    }
    public virtual void changePlayer(int x, int y, int rol, int banda, int alineacion)  // cambiar posicion destino por si el partido esta en progreso y es necesario
    {
        this.x = x;
        this.y = y;
        _rol = rol;
        this.banda = banda;
        prefs.lineup = alineacion;
    }

    public virtual bool lesionar()
    {
        int r = (int) (Maths.random()*99);
        // With resistencia and energia averaging 99 the threshold is 1; at 0 it is 3. r is an
        // integer 0..98, so this is about 1% up to 3%.
        float probLesion = 3 - (prefs.resistencia + prefs.energia) / 2 / 99 * 2;
        if (r < probLesion)
        {  // 3 de cada 100 parametros median 99 (1%) bajan hasta 0.2% y si son 0 hasta 4%
            int r2 = (int) (Maths.random() * 100);
            // Injury length in weeks: 20% 1, 20% 2, 20% 3, 15% 4, 13% 5, 5% 6, 4% 9, 2% 10, 1% 12.
            // Weeks add to any existing injury.
            if (r2 < 20)
                semanas_lesion++;
            else if (r2 < 40)
                semanas_lesion += 2;
            else if (r2 < 60)
                semanas_lesion += 3;
            else if (r2 < 75)
                semanas_lesion += 4;
            else if (r2 < 88)
                semanas_lesion += 5;
            else if (r2 < 93)
                semanas_lesion += 6;
            else if (r2 < 97)
                semanas_lesion += 9;
            else if (r2 < 99)
                semanas_lesion += 10;
            else
                semanas_lesion += 12;
            prefs.experiencia += 2; // se gana experiencia al lesionarse (aprendizaje rapido) -> con el maximo de lesiones 99 lesiones en una season no se ganaria suficiente exp
            return true;
        }
        return false;
    }

    public virtual void var_dump()
    {
    }
}
}
