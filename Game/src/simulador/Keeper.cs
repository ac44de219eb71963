/*
 * Simulates the goalkeeper tick by tick. updateStatus first advances the current action's
 * animation and movement; then, when state is 1, inteligencia picks the next action from the
 * ball's path, and when state is 4 it sends the keeper home. Two lookup tables drive everything:
 * portero_data[accion][dir] gives sprite origin, frame count, take-off frame, speeds and reach,
 * and posiciones_data[accion][_num] gives the per-frame hit box and hand offsets. The fields
 * accion, dir and _num are shared by every table lookup, the catch test, the Cillinder hit box and
 * SpritePosition, so together they must name a non-null table entry. A dive sets libre, after
 * which free-flight physics runs until landing, and setDestination and inteligencia do nothing.
 */
using System;

namespace simulador {
    public class Keeper : Player {
        /// <summary>
        /// Action codes index the first dimension of portero_data and posiciones_data; values 0 to
        /// 2 are the three dives that saltarRandom draws with r.Next(3).
        /// </summary>
        public const int ACCION_SALTO_LARGO = 0;

        public const int ACCION_SALTO_ABAJO = 1;

        public const int ACCION_SALTO_ARRIBA = 2;

        public const int ACCION_CORRER = 3;

        public const int ACCION_MOVER_LATERAL = 4;

        public const int ACCION_CHUTAR = 5;

        /// <summary>
        /// Direction codes index direcciones and the second dimension of portero_data; getDirection
        /// maps growing y to SUR, so NORTE points toward smaller y.
        /// </summary>
        public const int DIRECCION_ESTE = 0;

        public const int DIRECCION_OESTE = 1;

        public const int DIRECCION_SUR = 2;

        public const int DIRECCION_NORTE = 3;

        public const int DIRECCION_NORESTE = 4;

        public const int DIRECCION_NOROESTE = 5;

        public const int DIRECCION_SURESTE = 6;

        public const int DIRECCION_SUROESTE = 7;

        public const int size_tile_x = 46;

        public const int size_tile_y = 47;

        public const int difx = 22;

        public const int dify = 40;

        /// <summary>
        /// Current action code; together with dir and _num it selects the animation row, hit box
        /// and hand position.
        /// </summary>
        internal int accion;

        internal int default_dir;

        /// <summary>
        /// Facing, 0 to 7; for dives and the lateral shuffle only the directions with a non-null
        /// portero_data entry may be used.
        /// </summary>
        internal int dir;

        /// <summary>
        /// True while a dive is in flight: physics runs freely, and setDestination and inteligencia
        /// return at once until the keeper lands.
        /// </summary>
        internal bool libre;

        /// <summary>
        /// Height above the ground; only the airborne branch of updateStatus changes it, and
        /// landing clamps it back to 0.
        /// </summary>
        public float z;

        /// <summary>
        /// Per-tick accelerations added to vx and vy while libre, alongside the gravity az.
        /// </summary>
        public float ax;

        public float ay;

        /// <summary>
        /// Target point for running; checkRunLimits clamps it to the min/max box, and the lateral
        /// shuffle uses only dest_x.
        /// </summary>
        public float dest_x;

        public float dest_y;

        internal float default_y;

        /// <summary>
        /// Home spot, set by IdTeam or IdTeamPenalties; resetPosition and every return-home path
        /// send the keeper back here.
        /// </summary>
        internal float default_x;

        /// <summary>
        /// Highest Manhattan ball speed the keeper can still catch; the constructor derives it from
        /// paradas.
        /// </summary>
        internal float ballcapturedist;

        /// <summary>
        /// Box the keeper may run in, set by the team setters; checkRunLimits clamps dest_x and
        /// dest_y to it, and inteligencia only reacts to shots whose y lies in min_y..max_y.
        /// </summary>
        internal float min_x;

        internal float max_x;

        internal float min_y;

        internal float max_y;

        /// <summary>
        /// Counts ground contacts during a dive; after 6 damped slides the dive ends.
        /// </summary>
        internal int num_suelo;

        /// <summary>
        /// Ticks left after a catch; checkBallTrapped sets it to 50, and it is decremented each
        /// tick and each time the held ball is repositioned.
        /// </summary>
        internal int waiting_chutar;

        /// <summary>
        /// Scratch points reused for every Maths.getNextPoint call, so the run step allocates
        /// nothing per tick.
        /// </summary>
        internal Maths.Point p1;

        internal Maths.Point p2;

        /// <summary>
        /// Single hit-box instance, overwritten and returned by every Cillinder read.
        /// </summary>
        internal Cillinder cil;

        /// <summary>
        /// Ticks a shot must have travelled before inteligencia reacts; it is lower for higher
        /// paradas.
        /// </summary>
        internal long turnos_de_reaccion;

        /// <summary>
        /// Indexed by dir. d is -1 for the three westward directions and 0 for SUR and NORTE,
        /// flipping or cancelling the frame's hand offset dx; dx and dy split the reach r into x
        /// and y. Example: NORESTE (1, 0.7, -0.7) with reach 5 puts the hand 3.5 toward +x and 3.5
        /// toward smaller y.
        /// </summary>
        internal Keeper.Direcciones[] direcciones = new Keeper.Direcciones[] { new Keeper.Direcciones(1f, 1f, 0f), new Keeper.Direcciones(-1f, -1f, 0f), new Keeper.Direcciones(0f, 0f, 1f), new Keeper.Direcciones(0f, 0f, -1f), new Keeper.Direcciones(1f, 0.7f, -0.7f), new Keeper.Direcciones(-1f, -0.7f, -0.7f), new Keeper.Direcciones(1f, 0.7f, 0.7f), new Keeper.Direcciones(-1f, -0.7f, 0.7f) };

        /// <summary>
        /// Indexed [accion][dir]. Each entry holds the sprite column and row, the frame count, the
        /// frame at which a dive leaves the ground (free, -1 for actions that never launch), the
        /// horizontal speed v, the vertical speed vz and the hand reach r. Null entries mark
        /// directions that must not be selected for that action: the two sideways dives have only
        /// the four diagonals, and the upward jump and the lateral shuffle have only SUR and NORTE.
        /// </summary>
        internal Keeper.PorteroData[][] portero_data = new Keeper.PorteroData[][] { new Keeper.PorteroData[] { null, null, null, null, new Keeper.PorteroData(0f, 6f, 6, 3f, 8f, 8f, 5f), new Keeper.PorteroData(0f, 4f, 6, 3f, -8f, 8f, 5f), new Keeper.PorteroData(0f, 2f, 6, 3f, 8f, 8f, 5f), new Keeper.PorteroData(0f, 0f, 6, 3f, -8f, 8f, 5f) }, new Keeper.PorteroData[] { null, null, null, null, new Keeper.PorteroData(0f, 6f, 6, 3f, 15f, 2f, 5f), new Keeper.PorteroData(0f, 4f, 6, 3f, -15f, 2f, 5f), new Keeper.PorteroData(0f, 2f, 6, 3f, 15f, 2f, 5f), new Keeper.PorteroData(0f, 0f, 6, 3f, -15f, 2f, 5f) }, new Keeper.PorteroData[] { null, null, new Keeper.PorteroData(6f, 8f, 8, 2f, 0f, 6f, 5f), new Keeper.PorteroData(6f, 9f, 8, 2f, 0f, 6f, 5f), null, null, null, null }, new Keeper.PorteroData[] { new Keeper.PorteroData(6f, 1f, 4, -1f, 0f, 0f, 6f), new Keeper.PorteroData(6f, 0f, 4, -1f, 0f, 0f, 6f), new Keeper.PorteroData(6f, 2f, 4, -1f, 0f, 0f, 6f), new Keeper.PorteroData(6f, 3f, 4, -1f, 0f, 0f, 6f), new Keeper.PorteroData(6f, 4f, 4, -1f, 0f, 0f, 6f), new Keeper.PorteroData(6f, 5f, 4, -1f, 0f, 0f, 6f), new Keeper.PorteroData(6f, 6f, 4, -1f, 0f, 0f, 6f), new Keeper.PorteroData(6f, 7f, 4, -1f, 0f, 0f, 6f) }, new Keeper.PorteroData[] { null, null, new Keeper.PorteroData(0f, 8f, 5, -1f, 4f, 0f, 6f), new Keeper.PorteroData(0f, 9f, 5, -1f, 4f, 0f, 6f), null, null, null, null }, new Keeper.PorteroData[] { new Keeper.PorteroData(6f, 1f, 3, -1f, 0f, 0f, 6f), new Keeper.PorteroData(6f, 0f, 3, -1f, 0f, 0f, 6f), new Keeper.PorteroData(6f, 2f, 3, -1f, 0f, 0f, 6f), new Keeper.PorteroData(6f, 3f, 3, -1f, 0f, 0f, 6f), new Keeper.PorteroData(6f, 4f, 3, -1f, 0f, 0f, 6f), new Keeper.PorteroData(6f, 5f, 3, -1f, 0f, 0f, 6f), new Keeper.PorteroData(6f, 6f, 3, -1f, 0f, 0f, 6f), new Keeper.PorteroData(6f, 7f, 3, -1f, 0f, 0f, 6f) } };

        /// <summary>
        /// Indexed [accion][_num], with one entry per animation frame: hit-box half-width w and
        /// height h, and hand offsets dx and dz used when catching or carrying the ball. Each row
        /// matches its action's frame count, except the run and kick rows, which are longer than
        /// their animations.
        /// </summary>
        internal Keeper.PosicionesData[][] posiciones_data = new Keeper.PosicionesData[][] { new Keeper.PosicionesData[] { new Keeper.PosicionesData(12f, 30f, 0f, 3f, 15f), new Keeper.PosicionesData(16f, 27f, 0f, 3f, 12f), new Keeper.PosicionesData(13f, 27f, 0f, 3f, 12f), new Keeper.PosicionesData(25f, 26f, 16f, 3f, 21f), new Keeper.PosicionesData(25f, 26f, 16f, 3f, 21f), new Keeper.PosicionesData(26f, 12f, 20f, 3f, 6f) }, new Keeper.PosicionesData[] { new Keeper.PosicionesData(12f, 30f, 0f, 3f, 15f), new Keeper.PosicionesData(16f, 27f, 0f, 3f, 12f), new Keeper.PosicionesData(13f, 27f, 0f, 3f, 12f), new Keeper.PosicionesData(25f, 26f, 12f, 3f, 21f), new Keeper.PosicionesData(25f, 26f, 12f, 3f, 21f), new Keeper.PosicionesData(26f, 12f, 18f, 3f, 6f) }, new Keeper.PosicionesData[] { new Keeper.PosicionesData(12f, 30f, 0f, 3f, 17f), new Keeper.PosicionesData(12f, 30f, 0f, 3f, 20f), new Keeper.PosicionesData(12f, 31f, 0f, 3f, 26f), new Keeper.PosicionesData(12f, 32f, 0f, 3f, 32f), new Keeper.PosicionesData(12f, 32f, 0f, 3f, 32f), new Keeper.PosicionesData(12f, 31f, 0f, 3f, 26f), new Keeper.PosicionesData(12f, 30f, 0f, 3f, 20f), new Keeper.PosicionesData(12f, 30f, 0f, 3f, 17f) }, new Keeper.PosicionesData[] { new Keeper.PosicionesData(12f, 30f, 0f, 3f, 9f), new Keeper.PosicionesData(12f, 30f, 0f, 3f, 9f), new Keeper.PosicionesData(12f, 30f, 0f, 3f, 9f), new Keeper.PosicionesData(12f, 30f, 0f, 3f, 9f), new Keeper.PosicionesData(12f, 30f, 0f, 3f, 9f), new Keeper.PosicionesData(12f, 30f, 0f, 3f, 9f), new Keeper.PosicionesData(12f, 30f, 0f, 3f, 9f), new Keeper.PosicionesData(12f, 30f, 0f, 3f, 9f) }, new Keeper.PosicionesData[] { new Keeper.PosicionesData(12f, 30f, 0f, 3f, 9f), new Keeper.PosicionesData(12f, 30f, 0f, 3f, 9f), new Keeper.PosicionesData(12f, 30f, 0f, 3f, 9f), new Keeper.PosicionesData(12f, 30f, 0f, 3f, 9f), new Keeper.PosicionesData(12f, 30f, 0f, 3f, 9f) }, new Keeper.PosicionesData[] { new Keeper.PosicionesData(12f, 30f, 0f, 3f, 9f), new Keeper.PosicionesData(12f, 30f, 0f, 3f, 9f), new Keeper.PosicionesData(12f, 30f, 0f, 3f, 9f), new Keeper.PosicionesData(12f, 30f, 0f, 3f, 9f), new Keeper.PosicionesData(12f, 30f, 0f, 3f, 9f), new Keeper.PosicionesData(12f, 30f, 0f, 3f, 9f), new Keeper.PosicionesData(12f, 30f, 0f, 3f, 9f), new Keeper.PosicionesData(12f, 30f, 0f, 3f, 9f) } };

        /// <summary>
        /// Run speed; it is recomputed from energia and paradas on every run tick.
        /// </summary>
        internal float v = 4f;

        /// <summary>
        /// Gravity added to vz on every airborne tick.
        /// </summary>
        internal float az = -1f;

        internal StaticGameObject[] players = new StaticGameObject[0];

        private System.Random r = RandomNumber.Random;

        /// <summary>
        /// Passes (0, 0) to the base constructor, then places the keeper through the IdTeam setter,
        /// which fills default_x and default_y before they are copied into the position and
        /// destination.
        /// </summary>
        public Keeper(int equipo, PlayerPreferences pprefs) : base(0, 0) {
            instanceType = INSTANCE_KEEPER;
            prefs = pprefs;
            // Example: paradas 99 gives a capture speed of 20. Paradas 0 gives 0, which would make
            // every catch impossible, so it is raised to 6.
            ballcapturedist = 20f * prefs.paradas / 99f;
            if (ballcapturedist == 0f) {
                ballcapturedist = 6f;
            }
            _rol = ROL_GOALKEEPER;
            cil = new Cillinder(0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f);
            p1 = new Maths.Point(0f, 0f);
            p2 = new Maths.Point(0f, 0f);
            // Must run before the lines below read default_x and default_y; the setter also fills
            // the run box and the facing.
            IdTeam = equipo;
            x = default_x;
            y = default_y;
            z = 0f;
            dest_x = x;
            dest_y = y;
            has_ball = false;
            libre = false;
            softness_factor = 0.1f;
            sound_bota = 1;
            // Integer division: paradas 99 gives (100 - 99) / 10 = 0 ticks of delay, and paradas 0
            // gives 10.
            turnos_de_reaccion = (100 - (long)prefs.paradas) / 10L;
        }

        /// <summary>
        /// Dive catalogue for inteligencia. Each entry pairs an action with its direction for a
        /// SUR-facing keeper (dirs) and a NORTE-facing one (dirn). It also holds the reach angle in
        /// degrees (0 sideways toward +x, 90 straight up, 180 toward -x) and the distance d the
        /// dive covers in t ticks.
        /// </summary>
        public static readonly Keeper.Distancias2[] distancias2 = new Keeper.Distancias2[] { new Keeper.Distancias2(1, 6, 4, 10f, 89f, 9), new Keeper.Distancias2(0, 6, 4, 18f, 57f, 15), new Keeper.Distancias2(2, 2, 3, 90f, 47f, 5), new Keeper.Distancias2(0, 7, 5, 162f, 57f, 15), new Keeper.Distancias2(1, 7, 5, 170f, 89f, 9) };

        /// <summary>
        /// Sets up a normal match. Team 0 guards the goal at large y and faces NORTE; team 1 guards
        /// y near 0 and faces SUR. The run box spans 100 either side of the centre and 170 in
        /// depth, for example min_y 10 and max_y 180 for team 1. The setter also resets the
        /// position, start point, facing and action.
        /// </summary>
        public virtual int IdTeam {
            set {
                _equipo = value;
                min_x = GameStates.MAXX / 2 - 100;
                max_x = GameStates.MAXX / 2 + 100;
                if (_equipo == 0) {
                    default_dir = DIRECCION_NORTE;
                    default_y = GameStates.MAXY - 20;
                    min_y = GameStates.MAXY - 180;
                    max_y = GameStates.MAXY - 10;
                } else {
                    default_dir = DIRECCION_SUR;
                    default_y = 20f;
                    min_y = 10f;
                    max_y = 180f;
                }
                default_x = GameStates.MAXX / 2;
                dir = default_dir;
                accion = ACCION_MOVER_LATERAL;
                x = default_x;
                y = default_y;
                x_start = default_x;
                y_start = default_y;
            }
        }

        /// <summary>
        /// Penalty-shootout variant: the y range shrinks to a 50-deep strip at the goal, min_x and
        /// max_x keep the values IdTeam gave them, and, unlike IdTeam, it also drops the ball.
        /// </summary>
        public virtual int IdTeamPenalties {
            set {
                _equipo = value;
                if (_equipo == 0) {
                    default_y = GameStates.MAXY - 20;
                    min_y = GameStates.MAXY - 50;
                    max_y = GameStates.MAXY;
                } else {
                    default_dir = DIRECCION_SUR;
                    default_y = 20f;
                    min_y = 0f;
                    max_y = 50f;
                }
                default_x = GameStates.MAXX / 2;
                dir = default_dir;
                accion = ACCION_MOVER_LATERAL;
                x = default_x;
                y = default_y;
                x_start = default_x;
                y_start = default_y;
                has_ball = false;
            }
        }

        /// <summary>
        /// Returns the keeper home with the default facing; libre, z and the velocities are left as
        /// they are.
        /// </summary>
        public virtual void resetPosition() {
            dir = default_dir;
            accion = ACCION_MOVER_LATERAL;
            x = default_x;
            y = default_y;
            x_start = default_x;
            y_start = default_y;
            has_ball = false;
        }

        /// <summary>
        /// Ignored during a dive. A target that differs from the current spot switches to running;
        /// the frame counter and facing reset only when the action actually changes, so calling
        /// this every tick does not restart the animation. A target equal to the current spot falls
        /// back to the lateral shuffle.
        /// </summary>
        public override void setDestination(float xd, float yd) {
            if (libre) {
                return;
            }
            dest_x = xd;
            dest_y = yd;
            if (dest_x != x || dest_y != y) {
                if (accion != ACCION_CORRER) {
                    this._num = 0;
                    dir = default_dir;
                }
                accion = ACCION_CORRER;
                checkRunLimits();
            } else {
                if (accion != ACCION_MOVER_LATERAL) {
                    this._num = 0;
                    dir = default_dir;
                }
                accion = ACCION_MOVER_LATERAL;
                dest_x = x;
                dest_y = y;
            }
        }

        /// <summary>
        /// Possession is dropped while the post-kick counter ha_chutado is above zero.
        /// </summary>
        public override bool hasBall(BallGameObject ball) {
            if (ha_chutado > 0) {
                has_ball = false;
            }
            return has_ball;
        }

        /// <summary>
        /// Planar Euclidean distance; the ball's height plays no part.
        /// </summary>
        public override double getDistance(BallGameObject obj) {
            return Math.Sqrt(Math.Pow(x - obj.x, 2) + Math.Pow(y - obj.y, 2));
        }

        /// <summary>
        /// Manhattan distance, the sum of the absolute differences; for example, (0,0,0) to (3,4,5)
        /// gives 12. The catch test, the overhead-jump trigger and the 400 and 200 thresholds in
        /// inteligencia all use this measure.
        /// </summary>
        public virtual float getDistance(float x1, float y1, float z1, float x2, float y2, float z2) {
            return Math.Abs(x1 - x2) + Math.Abs(y1 - y2) + Math.Abs(z1 - z2);
        }

        /// <summary>
        /// Splits the plane into eight sectors using tan 60° ≈ 1.732. Slopes under 30° give east or
        /// west, slopes of 60° or more give SUR (growing y) or NORTE, and the rest give a diagonal.
        /// For example, (10, 3) gives ESTE, (10, 10) gives SURESTE, and (0, 0) gives SUR because 0
        /// &gt;= 0 * 1.732. default_dir is returned only when incx is NaN, since both sign tests
        /// then fail.
        /// </summary>
        public override int getDirection(float incx, float incy) {
            if (incx >= 0f) {
                if (incy >= 0f) {
                    if (incy < incx / 1.732f) {
                        return DIRECCION_ESTE;
                    }
                    if (incy >= incx * 1.732f) {
                        return DIRECCION_SUR;
                    }
                    return DIRECCION_SURESTE;
                }
                if (Math.Abs(incy) < incx / 1.732f) {
                    return DIRECCION_ESTE;
                }
                if (Math.Abs(incy) >= incx * 1.732f) {
                    return DIRECCION_NORTE;
                }
                return DIRECCION_NORESTE;
            }
            if (incx < 0f) {
                incx = Math.Abs(incx);
                if (incy >= 0f) {
                    if (incy < incx / 1.732f) {
                        return DIRECCION_OESTE;
                    }
                    if (incy >= incx * 1.732f) {
                        return DIRECCION_SUR;
                    }
                    return DIRECCION_SUROESTE;
                }
                if (Math.Abs(incy) < incx / 1.732f) {
                    return DIRECCION_OESTE;
                }
                if (Math.Abs(incy) >= incx * 1.732f) {
                    return DIRECCION_NORTE;
                }
                return DIRECCION_NOROESTE;
            }
            return default_dir;
        }

        /// <summary>
        /// Empty; the keeper is driven through the overload that also takes the ball and the game
        /// state.
        /// </summary>
        public override void updateStatus(long turno) {
        }

        /// <summary>
        /// Runs once per tick in this order: the counters, the catch test, exactly one movement
        /// branch chosen by libre and accion, and finally the decision step for state 1 or 4.
        /// </summary>
        public virtual void updateStatus(long turno, BallGameObject ball, int state) {
            if (ha_chutado > 0) {
                ha_chutado--;
            }
            // The catch test runs before any movement and checks the ball's next position (x2, y2,
            // z2).
            checkBallTrapped(ball);
            if (waiting_chutar > 0) {
                waiting_chutar--;
            }
            if (libre) {
                // In flight, the frame counter advances to the last frame and stops there; during
                // an upward jump it also holds at index 5 (the value of ACCION_CHUTAR) while the
                // keeper is still rising.
                if (_num == ACCION_CHUTAR && vz > 0f && accion == ACCION_SALTO_ARRIBA) {
                
                } else if (_num < (portero_data[accion][dir].num - 1)) {
                    _num++;
                }
                // Velocity is updated before position, so each tick's new velocity, with az
                // pulling vz down by 1, moves the keeper in that same tick.
                vx += ax;
                vy += ay;
                vz += az;
                x += vx;
                y += vy;
                z += vz;
                // A sideways dive slides along the ground up to 6 times, keeping 70% of its
                // horizontal speed each time. An upward jump, or the seventh contact, ends the
                // dive and returns the keeper to the lateral shuffle facing home.
                if (z <= 0f) {
                    if (num_suelo < 6 && accion != ACCION_SALTO_ARRIBA) {
                        num_suelo++;
                        z = 0f;
                        vx *= 0.7f;
                        vy *= 0.7f;
                        vz = 0f;
                    } else {
                        z = 0f;
                        vx = 0f;
                        vy = 0f;
                        vz = 0f;
                        this._num = 0;
                        libre = false;
                        accion = ACCION_MOVER_LATERAL;
                        dir = default_dir;
                        dest_x = x;
                        num_suelo = 0;
                    }
                } else if (z < 10f) {
                    vx *= 0.9f;
                    vy *= 0.9f;
                }
            } else if (accion == ACCION_MOVER_LATERAL) {
                // Steps toward dest_x until it is reached; the x range 422..576 is a fixed box
                // around the goal mouth.
                if (Math.Round(dest_x) != Math.Round(x)) {
                    // Energy is spent only on ticks where the keeper actually has to move.
                    consumirEnergia();
                    if (dest_x < GameStates.GOAL_MINX) {
                        dest_x = GameStates.GOAL_MINX;
                    }
                    if (dest_x > GameStates.GOAL_MAXX) {
                        dest_x = GameStates.GOAL_MAXX;
                    }
                    // Lateral frames loop over the row's frame count; each step of v is clamped so
                    // x never overshoots dest_x.
                    _num++;
                    if (_num >= portero_data[accion][dir].num) {
                        this._num = 0;
                    }
                    if (Math.Round(dest_x) == Math.Round(x)) {
                        this._num = 0;
                    } else if (dest_x > x) {
                        x += portero_data[accion][dir].v;
                        if (x >= dest_x) {
                            x = dest_x;
                        }
                    } else if (dest_x < x) {
                        x -= portero_data[accion][dir].v;
                        if (x <= dest_x) {
                            x = dest_x;
                        }
                    }
                }
            } else if (accion == ACCION_CORRER) {
                // Run speed from skills: energiav goes from 2.6 at energia 0 to 4 at 99, and
                // paradas adds between -1.5 and +1.5. Example: energia 99 and paradas 99 give 4 +
                // 3 - 1.5 = 5.5; both at 0 give 1.1.
                float k = 3f;
                float energiav = 4f;
                energiav = energiav - 1.4f + 1.4f * prefs.energia / 99f;
                v = energiav + prefs.paradas * k / 99f - k / 2f;
                p1.x = x;
                p1.y = y;
                p2.x = dest_x;
                p2.y = dest_y;
                // A non-null point is the next step of length v toward the destination; the facing
                // follows that step through getDirection.
                Maths.Point punto = Maths.getNextPoint(p1, p2, v);
                if (punto != null) {
                    consumirEnergia();
                    float incx = punto.x - x;
                    float incy = punto.y - y;
                    x = punto.x;
                    y = punto.y;
                    dir = getDirection(incx, incy);
                    _num++;
                    if (_num >= portero_data[accion][dir].num) {
                        this._num = 0;
                    }
                } else if (!has_ball) {
                    if (y != default_y) {
                        accion = ACCION_CORRER;
                        this._num = 0;
                        dest_x = default_x;
                        dest_y = default_y;
                        checkRunLimits();
                    } else {
                        accion = ACCION_MOVER_LATERAL;
                        dir = default_dir;
                        this._num = 0;
                    }
                } else {
                    accion = ACCION_MOVER_LATERAL;
                    dir = default_dir;
                    this._num = 0;
                }
            } else if (accion == ACCION_CHUTAR) {
                // The kick animation plays once through its frame count, then the lateral shuffle
                // resumes.
                consumirEnergia();
                _num++;
                if (_num >= portero_data[accion][dir].num) {
                    accion = ACCION_MOVER_LATERAL;
                    dir = default_dir;
                    this._num = 0;
                }
            } else {
                // Dive wind-up: frames advance until they reach the table's take-off frame free,
                // where the launch velocities are set and libre starts the flight.
                consumirEnergia();
                if (_num < (portero_data[accion][dir].num - 1)) {
                    _num++;
                }
                if (_num == portero_data[accion][dir].free) {
                    // Math.Sign keeps the pantera boost in the dive's direction, and an upward
                    // jump (v 0) gets none sideways. Example: a long dive toward NORESTE with v 8,
                    // vz 8, pantera 50 and energia 99 gives vx = 8 + 10 = 18 and vz = 18, both
                    // then scaled by (50 + 49.5) / 99 ≈ 1.005.
                    vx = portero_data[accion][dir].v + Math.Sign(portero_data[accion][dir].v) * prefs.pantera / 5f;
                    vz = portero_data[accion][dir].vz + prefs.pantera / 5f;
                    vx *= (50 + prefs.energia / 2f) / 99f;
                    vz *= (50 + prefs.energia / 2f) / 99f;
                    libre = true;
                }
            }
            // The decision step comes after movement, so an action chosen here starts moving on
            // the next tick.
            if (state == 1) {
                inteligencia(ball);
            } else if (state == 4) {
                setDestination(default_x, default_y);
            }
        }

        /// <summary>
        /// Picks one of the three dives at random. The sideways dives choose between SURESTE and
        /// SUROESTE for a SUR-facing keeper, or NORESTE and NOROESTE otherwise, which are their
        /// only non-null portero_data entries. Example: default_dir SUR, k 0 and d 1 give a long
        /// dive toward SUROESTE (7).
        /// </summary>
        public virtual void saltarRandom() {
            int k;
            int d;
            k = r.Next(3);
            d = r.Next(2);
            accion = k;
            if (accion == ACCION_SALTO_ARRIBA) {
                dir = default_dir;
            } else {
                dir = (default_dir == DIRECCION_SUR ? DIRECCION_SURESTE : DIRECCION_NORESTE) + d;
            }
            this._num = 0;
        }

        private void inteligencia(BallGameObject ball) {
            if (libre) {
                return;
            }
            if (accion != ACCION_CORRER && accion != ACCION_MOVER_LATERAL) {
                return;
            }
            if (has_ball || controled) {
                return;
            }
            if (GameStates.tanda_penaltis) {
                // The reaction delay counts from the last shot; in a penalty shootout it is a
                // fifth as long, so 10 ticks become 2.
                if (ball.turnos_since_shoot < (turnos_de_reaccion / 5L)) {
                    return;
                }
            } else if (ball.turnos_since_shoot < turnos_de_reaccion) {
                return;
            }
            bool axisx = false;
            float x1 = 0f;
            float z1 = 0f;
            float y1 = 0f;
            float t2 = 0f;
            if (Math.Abs(ball.vy) > 0f) {
                // Only shots heading toward this keeper's goal count. For a SUR-facing keeper near
                // y 0, the ball must be beyond it and moving toward smaller y (vy < 0); the test
                // is mirrored for NORTE.
                if ((default_dir == DIRECCION_SUR && ball.vy < 0f && ball.y > y) || (default_dir == DIRECCION_NORTE && ball.vy > 0f && ball.y < y)) {
                    if (ball.y >= min_y && ball.y <= max_y) {
                        if ((default_dir == DIRECCION_SUR && ball.y < 0f) || (default_dir == DIRECCION_NORTE && ball.y > GameStates.MAXY)) {
                            return;
                        }
                        axisx = true;
                        y1 = y + (default_dir == DIRECCION_SUR ? 10 : -10);
                        t2 = (y1 - ball.y) / ball.vy;
                        x1 = ball.x + ball.vx * t2;
                        float d2 = Maths.module(ball.x - x1, ball.y - y1);
                        // Flooring d2 at 1 keeps the height estimate below from dividing by zero
                        // when the ball is already at the line.
                        if (d2 < 1f) {
                            d2 = 1f;
                        }
                        // Rough height estimate at the crossing, blended with the current height.
                        // A negative result is folded back to positive and shrunk by 0.6, so difz
                        // below is never negative.
                        z1 = (ball.z * ball.vz * t2) / (d2 / 4f);
                        z1 = (z1 + ball.z) / 3f;
                        if (z1 < 0f) {
                            z1 = -z1 * 0.6f;
                        }
                        float stop_y;
                        // x4 is where the ball meets the goal line. A dive is considered only when
                        // x4 lies within min_x..max_x and a skill roll passes: p = 50 + paradas /
                        // 2, so paradas 80 gives p = 90, a 90-in-99 chance with r.Next(99).
                        stop_y = default_dir == DIRECCION_SUR ? 0 : GameStates.MAXY;
                        float k = (stop_y - ball.y) / ball.vy;
                        float x4 = ball.x + ball.vx * k;
                        int p = 50 + (int)(prefs.paradas / 2f);
                        int n = r.Next(99);
                        if (n < p && x4 >= min_x && x4 <= max_x) {
                            float difx = x1 - x;
                            float difz = z1;
                            // Small corrections, within 10 sideways and 30 in height, need no dive
                            // and fall through to the run logic.
                            if (Math.Abs(difx) > 10 || difz > 30) {
                                // Angle in degrees (57.2958 = 180/π) of the reach needed; because
                                // difz is never negative, it stays within 0..180.
                                float ang = (float)Math.Round(57.29577951308232 * Math.Atan2(difz, difx));
                                float dist = (float)Math.Round(Math.Sqrt(difx * difx + difz * difz));
                                float angmin = 0f;
                                float difangmin = 0f;
                                int indmin = -1;
                                // The nearest catalogue angle wins; on a tie the earlier entry is
                                // kept.
                                for (int i = 0; i < distancias2.Length; i++) {
                                    if (indmin == -1 || Math.Abs(ang - distancias2[i].ang) < difangmin) {
                                        indmin = i;
                                        angmin = distancias2[i].ang;
                                        difangmin = Math.Abs(ang - distancias2[i].ang);
                                    }
                                }
                                // Matches more than 40° off are rejected. Example: difx -40 and
                                // difz 10 give ang 166, nearest 170 (a downward dive to the west
                                // diagonal); dist is 41, speed 89 / 9 ≈ 9.9 and tmax = round(4.1)
                                // + 4 = 8, so the dive starts only if the ball arrives within 8
                                // ticks.
                                if (indmin != -1 && Math.Abs(angmin - ang) < 40f) {
                                    float speed = distancias2[indmin].d / distancias2[indmin].t;
                                    float tmax = (float)Math.Round(dist / speed) + 4f;
                                    if (t2 <= tmax) {
                                        // The upward jump is used only for balls expected higher
                                        // than 20.
                                        if ((distancias2[indmin].acc != ACCION_SALTO_ARRIBA || z1 > 20f)) {
                                            accion = distancias2[indmin].acc;
                                            dir = (default_dir == DIRECCION_SUR ? distancias2[indmin].dirs : distancias2[indmin].dirn);
                                            this._num = 0;
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // A ball within Manhattan distance 10 on the ground plane and higher than 15 triggers
            // an upward jump, whatever the shot prediction said.
            float ballgoaldist = getDistance(x, y, 0f, ball.x, ball.y, 0f);
            if (ballgoaldist < 10f && ball.z > 15f) {
                accion = ACCION_SALTO_ARRIBA;
                dir = default_dir;
                this._num = 0;
                return;
            }
            float dd = getDistance(default_x, default_y, 0f, ball.x, ball.y, ball.z);
            int team_has_ball = -1;
            if (GameStates.player_has_ball != null) {
                team_has_ball = GameStates.player_has_ball._equipo;
            }
            // With a teammate on the ball the keeper returns home; team_has_ball is -1 when nobody
            // has it.
            if (team_has_ball == _equipo) {
                dest_x = default_x;
                dest_y = default_y;
                this._num = 0;
                checkRunLimits();
            } else {
                // dd is the keeper's distance to where the ball is heading, and ddc the same
                // distance for the opponents' controlled player, or 1000 when there is none.
                dd = getDistance(x, y, 0f, ball.destination_x, ball.destination_y, ball.z);
                float ddc = 1000f;
                var plc = GameStates.teams[1 - _equipo].player_controlado;
                if (plc != null) {
                    ddc = getDistance(plc.x, plc.y, 0f, ball.destination_x, ball.destination_y, ball.z);
                }
                if (has_ball) {
                    accion = ACCION_CORRER;
                    dest_x = x;
                    if (_equipo == 0) {
                        dest_y = GameStates.MAXY - 150;
                    } else {
                        dest_y = 150f;
                    }
                    checkRunLimits();
                } else if (dd < 400f) {
                    // The keeper challenges when it is not much farther away than the opponent: dd
                    // 100 against ddc 90 still qualifies, since 100 < 108.
                    if (dd < ddc * 1.2) {
                        accion = ACCION_CORRER;
                        dest_x = ball.destination_x;
                        dest_y = ball.destination_y;
                        checkRunLimits();
                    } else if (team_has_ball == 1 - _equipo) {
                        accion = ACCION_CORRER;
                        if (dd < 150f) {
                            dest_x = (ball.destination_x * 4f + default_x) / 5f;
                            dest_y = (ball.destination_y * 4f + default_y) / 5f;
                        } else {
                            dest_x = (ball.destination_x * 2f + default_x * 3f) / 5f;
                            dest_y = (ball.destination_y * 2f + default_y * 3f) / 5f;
                        }
                        checkRunLimits();
                    } else {
                        accion = ACCION_CORRER;
                        dest_x = default_x;
                        dest_y = default_y;
                        checkRunLimits();
                    }
                } else if (dd < 200f && ball.z < 20f) {
                    if (ball.y >= 50f && ball.y <= (GameStates.MAXY - 50)) {
                        accion = ACCION_CORRER;
                        dest_x = ball.x;
                        dest_y = ball.y;
                        checkRunLimits();
                        this._num = 0;
                    } else {
                        dest_x = axisx ? x1 : ball.x;
                        dest_y = default_y;
                    }
                } else if (y != default_y) {
                    accion = ACCION_CORRER;
                    dest_x = default_x;
                    dest_y = default_y;
                    checkRunLimits();
                    this._num = 0;
                } else {
                    accion = ACCION_CORRER;
                    dest_x = axisx ? x1 : default_x;
                    dest_y = default_y;
                    checkRunLimits();
                    this._num = 0;
                }
            }
        }

        /// <summary>
        /// While the keeper holds the ball, pins it to the hands and stops it. The hand point is
        /// the body position plus the frame's hand offset (scaled by d) plus the reach r along the
        /// facing. Example: running ESTE at frame 0 puts the ball 6 toward +x, level in y and 9
        /// above z.
        /// </summary>
        public virtual BallGameObject TrappedBallPosition {
            set {
                if (has_ball) {
                    GameStates.LastTeamTouch = this;
                    value.x = x + direcciones[dir].d * posiciones_data[accion][_num].dx + portero_data[accion][dir].r * direcciones[dir].dx;
                    value.y = y + portero_data[accion][dir].r * direcciones[dir].dy;
                    value.z = z + posiciones_data[accion][_num].dz;
                    value.vx = 0f;
                    value.vy = 0f;
                    value.vz = 0f;
                    if (waiting_chutar > 0) {
                        waiting_chutar--;
                    }
                }
            }
        }

        /// <summary>
        /// Clamps only the destination, not the current position, so a keeper already outside the
        /// box runs back into it.
        /// </summary>
        private void checkRunLimits() {
            if (dest_x < min_x) {
                dest_x = min_x;
            }
            if (dest_x > max_x) {
                dest_x = max_x;
            }
            if (dest_y < min_y) {
                dest_y = min_y;
            }
            if (dest_y > max_y) {
                dest_y = max_y;
            }
        }

        /// <summary>
        /// Catch test run every tick. No catch is possible while ha_chutado counts down, and a held
        /// ball stays held. accion, _num and dir are first clamped to the sizes of posiciones_data
        /// and direcciones. A ball whose next position is within Manhattan distance 30 of the hand
        /// point, and whose Manhattan speed is under ballcapturedist, snaps to the hand with its
        /// current and next states both stopped.
        /// </summary>
        public virtual bool checkBallTrapped(BallGameObject ball) {
            if (ha_chutado > 0) {
                return false;
            }
            if (hasBall(GameStates.ball)) {
                return has_ball;
            }
            has_ball = false;
            accion = Math.Min(accion, posiciones_data.Length - 1);
            this._num = Math.Min(this._num, posiciones_data[accion].Length - 1);
            dir = Math.Min(dir, direcciones.Length - 1);
            float dist3d = getDistance(x + direcciones[dir].d * posiciones_data[accion][_num].dx, y, z + posiciones_data[accion][_num].dz, ball.x2, ball.y2, ball.z2);
            if (dist3d < 30f) {
                // Example: a ball speed of (4, -3, 2) sums to 9; a keeper with paradas 50 (capture
                // 10.1) catches it, but one with paradas 40 (capture 8.1) does not.
                float compare_speed = getDistance(0f, 0f, 0f, ball.vx2, ball.vy2, ball.vz2);
                if (compare_speed < ballcapturedist) {
                    ball.x2 = x + direcciones[dir].d * posiciones_data[accion][_num].dx + portero_data[accion][dir].r * direcciones[dir].dx;
                    ball.y2 = y + portero_data[accion][dir].r * direcciones[dir].dy;
                    ball.z2 = z + posiciones_data[accion][_num].dz;
                    ball.vx2 = 0f;
                    ball.vy2 = 0f;
                    ball.vz2 = 0f;
                    ball.x = ball.x2;
                    ball.y = ball.y2;
                    ball.z = ball.z2;
                    ball.vx = 0f;
                    ball.vy = 0f;
                    ball.vz = 0f;
                    has_ball = true;
                    waiting_chutar = 50;
                }
            }
            return has_ball;
        }

        /// <summary>
        /// Places the ball at the hand point whether or not it is held, setting both the current
        /// and next-tick positions and stopping every velocity. TrappedBallPosition, by contrast,
        /// acts only while holding and sets only the current state.
        /// </summary>
        public virtual BallGameObject BallPosition {
            set {
                value.x2 = x + direcciones[dir].d * posiciones_data[accion][_num].dx + portero_data[accion][dir].r * direcciones[dir].dx;
                value.y2 = y + portero_data[accion][dir].r * direcciones[dir].dy;
                value.z2 = z + posiciones_data[accion][_num].dz;
                value.vx2 = 0f;
                value.vy2 = 0f;
                value.vz2 = 0f;
                value.x = value.x2;
                value.y = value.y2;
                value.z = value.z2;
                value.vx = 0f;
                value.vy = 0f;
                value.vz = 0f;
            }
        }

        /// <summary>
        /// Hit box for the current frame, widened and raised by up to 5 with paradas; for example,
        /// a running frame with w 12 and paradas 99 spans x ± 17 and y ± 10. The same cil object is
        /// returned on every read, so a caller holding on to it sees it change.
        /// </summary>
        public override Cillinder Cillinder {
            get {
                cil.x1 = x - posiciones_data[accion][_num].w - 5f * prefs.paradas / 99f;
                cil.x2 = x + posiciones_data[accion][_num].w + 5f * prefs.paradas / 99f;
                cil.y1 = y - 10f;
                cil.y2 = y + 10f;
                cil.z1 = z - 5f;
                cil.z2 = z + posiciones_data[accion][_num].h + 5f * prefs.paradas / 99f;
                cil.vx = vx;
                cil.vy = vy;
                cil.vz = vz;
                return cil;
            }
        }

        /// <summary>
        /// Sprite index on a sheet 14 frames wide: the row y times 14, plus the start column x,
        /// plus the frame, clamped to the last frame. Example: running ESTE (column 6, row 1) at
        /// frame 2 gives 1 * 14 + 8 = 22.
        /// </summary>
        public override int SpritePosition {
            get {
                int num = _num;
                if (num >= portero_data[accion][dir].num) {
                    num = portero_data[accion][dir].num - 1;
                }
                int x = (int)(portero_data[accion][dir].x + num);
                int y = (int)(portero_data[accion][dir].y);
                return y * 14 + x;
            }
        }

        public class Direcciones {
            public float dx;

            public float dy;

            public float d;

            public Direcciones(float _d, float _dx, float _dy) {
                d = _d;
                dx = _dx;
                dy = _dy;
            }
        }

        /// <summary>
        /// Animation and launch settings for one action and direction. free is compared with the
        /// integer frame counter, so a value of -1 never triggers a launch.
        /// </summary>
        public class PorteroData {
            public float x;

            public float y;

            public int num;

            public float free;

            public float v;

            public float vz;

            public float r;

            public PorteroData(float _x, float _y, int _num, float _free, float _v, float _vz, float _r) {
                x = _x;
                y = _y;
                num = _num;
                free = _free;
                v = _v;
                vz = _vz;
                r = _r;
            }
        }

        public class PosicionesData {
            public float w;

            public float h;

            public float dx;

            public float dy;

            public float dz;

            public PosicionesData(float _w, float _h, float _dx, float _dy, float _dz) {
                w = _w;
                h = _h;
                dx = _dx;
                dy = _dy;
                dz = _dz;
            }
        }

        public class Distancias2 {
            public int acc;

            public int dirs;

            public int dirn;

            public float ang;

            public float d;

            public int t;

            public Distancias2(int _acc, int _dirs, int _dirn, float _ang, float _d, int _t) {
                acc = _acc;
                dirs = _dirs;
                dirn = _dirn;
                ang = _ang;
                d = _d;
                t = _t;
            }
        }
    }
}
