/*
 * Simulates a match official on the pitch: each turn updateStatus picks a destination or a pose
 * from the game state, the ball and the teams' last defender line, turns that into a velocity and
 * advances an animation counter, and commitStatus then moves the position by that velocity. The
 * role set at construction decides the behaviour: the referee follows the ball and walks up to
 * show cards, while each assistant stays outside one touchline in its own half and raises the
 * offside flag. setDestination clamps targets per role, and the Action setter picks the facing for
 * each pose. SpritePosition maps action, direction and frame to a cell of an 8-column sprite sheet
 * through the sprites table.
 */
using System;

namespace simulador
{
    /// <summary>
    /// Referee.
    /// </summary>
    public class Referee : StaticGameObject
    {
        /// <summary>
        /// Action codes are also the first index into the sprites table, so their order must match
        /// its outer rows.
        /// </summary>
        public const int STOPPED = 0;
        public const int RUNNING = 1;
        public const int RED_CARD = 2;
        public const int YELLOW_CARD = 3;
        public const int OFFSIDE = 4;

        /// <summary>
        /// Direction codes are the second index into the sprites table and follow its column order;
        /// getDirection returns only these values.
        /// </summary>
        public const int WEST = 0;
        public const int EAST = 1;
        public const int SOUTH = 2;
        public const int NORTH = 3;
        public const int NORTHEAST = 4;
        public const int NORTHWEST = 5;
        public const int SOUTHEAST = 6;
        public const int SOUTHWEST = 7;

        public const int ROL_REFEREE = 1;
        public const int ROL_ASSISTANT_WEST = 2;
        public const int ROL_ASSISTANT_EAST = 3;

        public const int inchoriz = 5;
        public const int incdiag = 4;
        public const int size_tile_x = 23;
        public const int size_tile_y = 47;

        /// <summary>
        /// One of the ROL_ values; any value other than the two assistant roles behaves as the
        /// referee.
        /// </summary>
        internal int _rol;
        internal int _action;
        internal int _direction;
        /// <summary>
        /// Animation frame counter: it is reset when the action changes, incremented by each
        /// updateStatus and wrapped at the entry's time value, and SpritePosition caps it at the
        /// frame count.
        /// </summary>
        internal int _num;

        /// <summary>
        /// Target position; updateStatus steps toward it only while the action is RUNNING.
        /// </summary>
        public float _xdest;
        public float _ydest;

        /// <summary>
        /// Per-turn velocity computed by updateStatus and applied by commitStatus; vz is always
        /// zeroed.
        /// </summary>
        public float vx;
        public float vy;
        public float vz;
        /// <summary>
        /// Scratch points that updateStatus refills for each Maths.getNextPoint call.
        /// </summary>
        internal Maths.Point p1;
        internal Maths.Point p2;
        /// <summary>
        /// Collision volume behind the Cillinder property, which overwrites and returns this same
        /// instance on every read.
        /// </summary>
        internal Cillinder cil;
        private bool commited;

        /// <summary>
        /// Initializes a new instance of the <see cref="simulador.Referee"/> class.
        /// </summary>
        /// <param name='x'>
        /// The x coordinate.
        /// </param>
        /// <param name='y'>
        /// The y coordinate.
        /// </param>
        public Referee(int x, int y) : base(x, y)
        {
			// Only allocates the scratch objects, so role, action, direction and destination keep
			// their zero defaults: a STOPPED referee facing WEST.
			p1 = new Maths.Point(0, 0);
			p2 = new Maths.Point(0, 0);
			cil = new Cillinder(0, 0, 0, 0, 0, 0, 0, 0, 0);
		}

        public Referee(int x0, int y0, int rol, int color_piel, int color_pelo, Scene scn) : base(x0, y0)
        {
			p1 = new Maths.Point(0, 0);
			p2 = new Maths.Point(0, 0);
			cil = new Cillinder(0, 0, 0, 0, 0, 0, 0, 0, 0);
            softness_factor = 0.2f;

            x = x0; y = y0;
            // The destination equals the start position, so nothing is pending until
            // setDestination runs.
            _xdest = x; _ydest = y;
            _rol = rol;
            // Fields are set directly, bypassing the Action setter, so no facing is computed here
            // and the official starts facing SOUTH.
            _action = STOPPED;
            _direction = SOUTH;
            sound_bota = 1;
        }

        // Posiciones en el Sprite.pck para el Referee
        // West,East,South,North,NorthEast,NorthWest,SouthEast,SouthWest
        // da la posición inicial, fila, número de sprites, incremento x, incremento y, tiempo entre sprites

        private static readonly int[][][] sprites = new int[][][]{    // REFEREE
		    new int[][]{                // STOPPED
		        new int[] { 7,0,1,0,0,4 }, new int[] { 1,0,1,0,0,4 }, new int[] { 0,0,1,0,0,4 }, new int[] { 3,0,1,0,0,4 },
		        new int[] { 5,0,1,0,0,4 }, new int[] { 4,0,1,0,0,4 }, new int[] { 2,0,1,0,0,4 }, new int[] { 6,0,1,0,0,4 }
		    },
		    new int[][]{                // RUNNING
		        new int[] { 0,1,4,-5,0,4 }, new int[] { 0,2,4,5,0,4 }, new int[] { 0,3,4,0,5,4 }, new int[] { 0,4,4,0,-5,4 },
		        new int[] { 0,5,4,4,-4,4 }, new int[] { 0,6,4,-4,-4,4 }, new int[] { 0,7,4,4,4,4 }, new int[] { 0,8,4,-4,4,4 }
		    },
		    new int[][]{                // RED CARD
		        new int[] { 5,1,1,0,0,4 }, new int[] { 5,2,1,0,0,4 }, new int[] { 5,3,1,0,0,4 }, new int[] { 5,4,1,0,0,4 },
		        new int[] { 5,5,1,0,0,4 }, new int[] { 5,6,1,0,0,4 }, new int[] { 5,7,1,0,0,4 }, new int[] { 5,8,1,0,0,4 }
		    },
		    new int[][]{                // YELLOW CARD
		        new int[] { 4,1,1,0,0,4 }, new int[] { 4,2,1,0,0,4 }, new int[] { 4,3,1,0,0,4 }, new int[] { 4,4,1,0,0,4 },
		        new int[] { 4,5,1,0,0,4 }, new int[] { 4,6,1,0,0,4 }, new int[] { 4,7,1,0,0,4 }, new int[] { 4,8,1,0,0,4 }
		    },
		    new int[][]{                // OFFSIDE
		        new int[] { 7,1,1,0,0,4 }, new int[] { 6,1,1,0,0,4 }, new int[] { 0,0,0,0,0,4 }, new int[] { 0,0,0,0,0,4 },
		        new int[] { 0,0,0,0,0,4 }, new int[] { 0,0,0,0,0,4 }, new int[] { 0,0,0,0,0,4 }, new int[] { 0,0,0,0,0,4 }
		    }
        };

        /// <summary>
        /// Changing the action restarts the animation at frame 0 and, for static poses, turns the
        /// official. The west assistant faces EAST and the other roles face WEST when flagging;
        /// when stopping, the referee faces the ball, and when showing a card it faces the fouling
        /// player. Setting the current value again is ignored, so _num keeps counting and the
        /// facing is not recomputed.
        /// </summary>
        public virtual int Action
        {
            set
            {
                if (value == _action)
                {
                    return;
                }
                _num = 0;
                _action = value;
                // OFFSIDE has sprite entries only for WEST and EAST, so the facing is forced to
                // one of them here.
                if (_action == OFFSIDE)
                {
                    if (_rol == ROL_ASSISTANT_WEST)
                    {
                        Direction = EAST;
                    }
                    else
                    {
                        Direction = WEST;
                    }
                }
                else
                {
                    if (_action == STOPPED)
                    {
                        if (_rol == ROL_ASSISTANT_WEST)
                        {
                            Direction = EAST;
                        }
                        else if (_rol == ROL_ASSISTANT_EAST)
                        {
                            Direction = WEST;
                        }
                        else
                        {
                            Direction = getDirection(GameStates.ball.x - x, GameStates.ball.y - y);
                        }
                    }
                    else if (_action == RED_CARD || _action == YELLOW_CARD)
                    {
                        Direction = getDirection(GameStates.player_falta.x - x, GameStates.player_falta.y - y);
                    }
                }
            }
        }

        public virtual int Direction
        {
            set
            {
                _direction = value;
            }
        }

        /// <summary>
        /// Sorts a displacement into eight directions, with y growing toward SOUTH. Measured
        /// against |incx|, a small |incy| gives EAST or WEST, a large one gives SOUTH or NORTH, and
        /// anything between gives a diagonal. For example, (10, 3) gives EAST because 3 &lt;
        /// 10/1.732 ≈ 5.77; (10, 10) fails both 10 &lt; 5.77 and 10 &gt;= 17.32, so it gives
        /// SOUTHEAST; (0, 0) gives SOUTH.
        /// </summary>
        public virtual int getDirection(float incx, float incy)
        {
            if (incx >= 0)
            {
                if (incy >= 0)
                {
                    if (incy < incx / 1.732f)
                    {
                        return EAST;
                    }
                    else if (incy >= incx * 1.732f)
                    {
                        return SOUTH;
                    }
                    else
                    {
                        return SOUTHEAST;
                    }
                }
                else
                {
                    if (Math.Abs(incy) < incx / 1.732f)
                    {
                        return EAST;
                    }
                    else if (Math.Abs(incy) >= incx * 1.732f)
                    {
                        return NORTH;
                    }
                    else
                    {
                        return NORTHEAST;
                    }
                }
            }
            else if (incx < 0)
            {
                incx = Math.Abs(incx);
                if (incy >= 0)
                {
                    if (incy < incx / 1.732f)
                    {
                        return WEST;
                    }
                    else if (incy >= incx * 1.732f)
                    {
                        return SOUTH;
                    }
                    else
                    {
                        return SOUTHWEST;
                    }
                }
                else
                {
                    if (Math.Abs(incy) < incx / 1.732f)
                    {
                        return WEST;
                    }
                    else if (Math.Abs(incy) >= incx * 1.732f)
                    {
                        return NORTH;
                    }
                    else
                    {
                        return NORTHWEST;
                    }
                }
            }
            // Reached only when incx is NaN, since both comparisons above then fail.
            return SOUTH;
        }
		
		/// <summary>
		/// Clamps the requested target per role, stores it and sets RUNNING or STOPPED depending on
		/// whether it differs from the current position.
		/// </summary>
		public virtual void setDestination(float xd, float yd)
        {
			if (_rol == ROL_ASSISTANT_WEST)    // WEST
            {
				if (yd < GameStates.MAXY / 2)
					yd = GameStates.MAXY / 2;
				if (yd > GameStates.MAXY - 20)
					yd = GameStates.MAXY - 20;
				// The west assistant always runs outside the x = 0 line and stays between MAXY/2
				// and MAXY - 20, so its xd argument is ignored.
				xd = -20;
			}
            else if (_rol == ROL_ASSISTANT_EAST)      // EAST
            {
				if (yd > GameStates.MAXY / 2)
					yd = GameStates.MAXY / 2;
				if (yd < 20)
					yd = 20;
				// Mirror of the west case: outside x = MAXX, between 20 and MAXY/2.
				xd = GameStates.MAXX+20;
			}
			else
            {         // REF
				if (SceneGame.game_state == SceneGame.GAME_PLAYING)
                {
					// In play, y offsets from MAXY/2 shrink to three quarters, and x becomes a
					// mean weighting MAXX once and xd three times. An offset of 400 becomes 300,
					// and xd = 0 gives MAXX / 4.
					float inc_y = yd - GameStates.MAXY / 2;
					yd = GameStates.MAXY / 2 + inc_y * 0.75f;
					xd = (GameStates.MAXX + 3f * xd) / 4f;
				}
                else
                { 
					// Outside play, a target within 140 of the current position is dropped, so the
					// referee holds still instead of shuffling after the ball.
					float dist = Maths.module(x, y, xd, yd);
					if (dist < 140)
                    {
						xd = x;
						yd = y;
					}
				}
				if (yd < 193)    // Limitaciones del terreno. El arbitro está centrado en el ancho del campo visto en 3D.
					yd = 193;
                else if (yd > 1186)
					yd = 1186;
			}
        	_xdest = xd;
        	_ydest = yd;

			// Exact float comparison: any nonzero difference starts RUNNING.
			if (_xdest != x || _ydest != y)
				Action = RUNNING;
			else
				Action = STOPPED;
		}

		/// <summary>
		/// First half of a two-phase turn: it computes velocity and animation without moving, and
		/// commitStatus then applies vx and vy. state selects the behaviour, and next_state is read
		/// only while waiting.
		/// </summary>
		public virtual void updateStatus(long turno, int state, int next_state)
        {
			// Tener en cuenta que se pueden dar 2 mensajes en un mismo turno. Out y GoalKick por ejemplo.

			commited = false;
			if (state == SceneGame.GAME_PLAYING)
            {
				if (_rol == ROL_ASSISTANT_WEST)    // WEST
                {
					// The west assistant tracks team 0's last defender line only while it lies
					// beyond MAXY/2; otherwise the previous destination stands, and setDestination
					// replaces the x passed in.
					float defensa_y = GameStates.teams[0].last_def_y;
					if(defensa_y > GameStates.MAXY/2)
						setDestination(0, (float) Math.Round(defensa_y));
				}
                else if (_rol == ROL_ASSISTANT_EAST)      // EAST
                {
					float defensa_y = GameStates.teams[1].last_def_y;
					if(defensa_y < GameStates.MAXY/2)
						setDestination(0, (float) Math.Round(defensa_y));
				}
				else
                {    // REFEREE
					setDestination((float) Math.Round(GameStates.ball.x), (float) Math.Round(GameStates.ball.y));
				}
			}
            else if (state == SceneGame.GAME_WAITING)
            {
				if (_rol == ROL_ASSISTANT_WEST)    // WEST
                {
					if (GameStates.ball.y > GameStates.MAXY/2)
						Action = OFFSIDE;
				}
                else if (_rol == ROL_ASSISTANT_EAST)      // EAST
                {
					if (GameStates.ball.y < GameStates.MAXY/2)
						Action = OFFSIDE;
				}
                else if (next_state == SceneGame.GAME_RED || next_state == SceneGame.GAME_YELLOW)
                {    // REFEREE
					// Before a card, the referee walks to the ball and shows the card only once
					// within 80 of it, re-checking this every turn.
					float dist = Maths.module(x, y, GameStates.ball.x, GameStates.ball.y);
                    if (dist < 80)
                    {
                        if (next_state == SceneGame.GAME_RED)
                            Action = RED_CARD;
                        else if (next_state == SceneGame.GAME_YELLOW)
                            Action = YELLOW_CARD;
                    }
                    else
                    {
                        setDestination((float) Math.Round(GameStates.ball.x), (float) Math.Round(GameStates.ball.y));                    
                    }
				}
                else
                { // HAN EXPULSADO/AMONESTADO AL JUGADOR
					// Any other waiting state stops the referee.
					Action = STOPPED;
				}
			}
            else
            {
				// In other states the assistants set no destination here, so any earlier one
				// stays, and they raise the flag only when the ball is in their half.
				if (_rol == ROL_ASSISTANT_WEST)    // WEST
                {
					if (GameStates.ball.y > GameStates.MAXY/2)
						Action = OFFSIDE;
				}
                else if (_rol == ROL_ASSISTANT_EAST)      // EAST
                {
					if (GameStates.ball.y < GameStates.MAXY/2)
						Action = OFFSIDE;
				}
				else
				{    // REFEREE
					setDestination((float) Math.Round(GameStates.ball.x), (float) Math.Round(GameStates.ball.y));
				}
			}

			// Speed is the EAST entry's x increment for the current action: 5 for RUNNING and 0
			// for every other action, so only RUNNING moves.
			float run = sprites[_action][EAST][3];
			if (run > 0)
            {
				p1.x = x; p1.y = y;
				p2.x = _xdest; p2.y = _ydest;
				Maths.Point next_point = Maths.getNextPoint(p1, p2, run);
				// A null next point is treated as arriving at the destination, which stops the
				// official.
				if (next_point == null)
                {    // Ya está, pues, en el destino.
					vx = 0f; vy = 0f;
					Action = STOPPED;
				}
                else
                {
					vx = next_point.x - x; vy = next_point.y - y;
				}
				// This runs after Action = STOPPED, so on arrival the zero velocity replaces the
				// setter's facing with SOUTH.
				Direction = getDirection(vx, vy);
			}
            else
            {
				vx = 0f; vy = 0f;
			}

			// Every time value in the table is 4, so _num cycles from 0 to 3.
			_num++;
			if (_num >= sprites[_action][_direction][5])
				_num = 0;
			vz = 0f;
		}

		public virtual void commitStatus(long turno)
        {
		    // Second phase: applies the velocity from updateStatus, so it must follow that call
		    // each turn.
		    x += vx; y += vy;
		}
		
		public override Cillinder Cillinder
        {
			get {
				float elevagua = 0;		// Nivel del suelo
				// A 20 by 20 box centred on the position, reaching from ground level to a height
				// of 26 and carrying the current velocity.
				cil.x1 = x - 10; cil.x2 = x + 10;
				cil.y1 = y - 10; cil.y2 = y + 10;
				cil.z1 = elevagua; cil.z2 = elevagua + 26;
				cil.vx = vx; cil.vy = vy; cil.vz = vz;
				return cil;
			}
		}

		/// <summary>
		/// Cell index in an 8-column sheet, computed as row * 8 + start column + frame, with the
		/// frame capped at count - 1. For RUNNING EAST {0,2,4,...} and _num = 2 this gives 2 * 8 +
		/// 0 + 2 = 18, while single-frame poses stay on their start column; STOPPED WEST, for
		/// example, gives 7.
		/// </summary>
		public virtual int SpritePosition
        {
			get {
				int s_num = _num;
				int s_action = _action;
				if (s_num >= sprites[_action][_direction][2])
                {
                    s_num = sprites[_action][_direction][2]-1;
                }
				int pos = sprites[s_action][_direction][0] + s_num;
				int row = sprites[s_action][_direction][1];
				int sprite = row * 8 + pos;
				
				return sprite;
			}
		}

	}
}
