/*
 * Drives one team's currently controlled player in a football match simulation, one call of update
 * per turn. update first recomputes an offensiveness value from the minutes played in the half and
 * the goal difference. It then walks an ordered chain of PlayerConditions and MatchConditions
 * tests, and the first test that matches picks an action: pass, long kick, shot, cross, dribble,
 * challenge, marking or interception. Every action ends by writing the inherited control fields,
 * with setControlDir setting the unit direction and the control_s fields setting the kick. Across
 * turns the class keeps a free-kick countdown and a cached interception point tied to the last
 * controlled player, and avanzar picks a dribbling heading from the gaps between nearby rivals.
 */
using System;
using System.Collections;
using System.Collections.Generic;


namespace simulador
{

	/// <summary>
	/// Stateful controller for one team: the fields below persist between turns, so one instance
	/// serves only the team given by id_equipo.
	/// </summary>
	public class ControlAI2 : Control
	{

		/// <summary>
		/// Shared generator from RandomNumber; every random choice in this class draws from it.
		/// </summary>
		private Random r = RandomNumber.Random;

		/// <summary>
		/// Team index, 0 or 1; the opponent is always read as teams[1 - id_equipo].
		/// </summary>
		internal int id_equipo;
		/// <summary>
		/// goal_x and own_goal_x are both MAXX / 2; only the y values depend on the team.
		/// </summary>
		internal float goal_x;
		internal float goal_y;
		internal float center_y;
		internal float own_goal_x;
		internal float own_goal_y;
		/// <summary>
		/// Target x for attacking runs, recomputed every update from tactic.ataque and the player's
		/// x_start.
		/// </summary>
		internal float goal_x2;

		/// <summary>
		/// Countdown of turns before a free kick is taken; armed to 80 on entering the free-kick
		/// state and counted down once per update.
		/// </summary>
		private int turns_wait_freekick;

		private Player last_player;

		private int tercio;
		private int dif_goles;
		private int[] distancias_patadon = new int[]{0, 100, 70, 30, 20};
		private int[] distancias_dermarque = new int[]{0, 200, 150, 100, 50};

		/// <summary>
		/// Cached interception target; kept between turns and recomputed only under the conditions
		/// tested in the loose-ball branch.
		/// </summary>
		internal float dest_x_calculado;
		internal float dest_y_calculado;
		/// <summary>
		/// Player for whom dest_x_calculado was computed; a different player forces a
		/// recomputation.
		/// </summary>
		internal Player ultimo_player_controlado;
		internal long turno_act;
		internal int game_state_act;
		internal int game_state_ult;
		private string datos = string.Empty;
		internal float PI = 3.1415927f;
		/// <summary>
		/// Rival search radius for avanzar, overwritten there on every call as 200 + as_del_eslalom
		/// * 20.
		/// </summary>
		internal float mindist = 150;
		/// <summary>
		/// Rebuilt by each avanzar call: the two edges of the allowed sector plus every rival
		/// inside it, sorted by angle.
		/// </summary>
		internal List<Angulo> angulos = new List<Angulo>();
		/// <summary>
		/// Half-width of the backward cone that avanzar excludes, recomputed per call.
		/// </summary>
		internal float angulo_libre;
		internal float minang;
		internal float maxang;
		internal float ang_port;
		internal float a1;
		internal float a2;
		/// <summary>
		/// Rotation offset used by convertirAng, so that angles in avanzar are measured from the
		/// sector's first edge.
		/// </summary>
		internal float ang_origen;
		internal float ang_ant;
		internal string[] state_names = new string[]{"START", "PLAYING", "END", "PAUSE", "FREEKICK", "THROWIN", "GOAL", "GOALKICK", "CORNER", "WAITING", "FAULT", "PENALTY", "HALFTIME", "OFFSIDE", "YELLOW", "RED", "PLAYER_IN", "PLAYER_OUT", "PLAYER_OFF", "PLAYER_GOING", "INJURY", "END_END", "DESEMPATE_PENALTIS", "EXPULSION_CHANGE", "DOUBLE_YELLOW", "TACTIC_CHANGE", "FORMATION_CHANGE"};

		/// <summary>
		/// offensiveness starts at 99 and keeps that value until the first update replaces it.
		/// </summary>
		public ControlAI2(int eq)
		{
			angulo_libre = PI / 4.0f;
			this.id_equipo = eq;
			this.offensiveness = 99f;
			goal_x = GameStates.MAXX / 2;
			// Team 1 attacks the y = MAXY line and team 0 attacks y = 0; own_goal_y is set the
			// opposite way.
			goal_y = ((id_equipo == 1)? GameStates.MAXY : 0);
			center_y = ((id_equipo == 1) ? GameStates.MAXY * 0.9f : GameStates.MAXY * 0.1f);
			own_goal_x = GameStates.MAXX / 2;
			own_goal_y = ((id_equipo == 0)? GameStates.MAXY : 0);

			create();
		}

		/// <summary>
		/// Only the y coordinates depend on the team, so the x fields are left as they were.
		/// </summary>
		public override void changeIdTeam(int newTeam)
		{
			id_equipo = newTeam;
			goal_y = ((id_equipo == 1)? GameStates.MAXY : 0);
			center_y = ((id_equipo == 1) ? GameStates.MAXY * 0.9f : GameStates.MAXY * 0.1f);
			own_goal_y = ((id_equipo == 0)? GameStates.MAXY : 0);
		}

		/// <summary>
		/// Called once from the constructor; it sets no state.
		/// </summary>
		public override void create()
		{
		}

		/// <summary>
		/// Must be called every turn for the controlled player: the free-kick countdown and the
		/// interception cache only advance here, and the turn and state fields it stores are read
		/// by chutarAPuerta and pasarAdelante.
		/// </summary>
		public override void update(Player player_controlado, int game_state, int game_state_last, long turno)
		{


			// A player on the floor gets no new command, so the control fields keep whatever the
			// previous turn set.
			if (player_controlado._action == Player.ONFLOOR)
			{
				return;
			}

			// Counts minutes within the current half, so offensiveness grows the same way in both
			// halves.
			long min = SceneGame.real_time;
			if (min > 45 && SceneGame.half == 2)
			{
				min -= 45;
			}

			// Positive when this team leads.
			dif_goles = GameStates.teams[id_equipo].goals - GameStates.teams[1 - id_equipo].goals;

			// The base rises from 0 to 60 over 45 minutes, then goal difference adjusts it and it
			// is clamped to 0..99. Example at minute 30 (base 40): level gives 55, leading by 1
			// gives 80, leading by 3 gives 40, leading by 4 gives 0 after -80 and clamping,
			// trailing by 1 gives 70, trailing by 2 gives 40, and trailing by 3 or more adds
			// nothing.
			offensiveness = min * 60f / 45f;
			if (dif_goles == 0)
			{
				offensiveness += 15;
			}
			else if (dif_goles > 0 && dif_goles <= 3)
			{
				offensiveness += (3 - dif_goles) * 20;
			}
			else if (dif_goles >= 3)
			{
				offensiveness += (2 - dif_goles) * 40;
			}
			else if (dif_goles < 0 && dif_goles > -3)
			{
				offensiveness += (dif_goles + 2) * 30;
			}
			if (offensiveness < 0)
			{
				offensiveness = 0;
			}
			if (offensiveness > 99)
			{
				offensiveness = 99;
			}

			// Read later by the action helpers: game_state_ult decides penalty and free-kick
			// shooting, game_state_act lets pasarAdelante fall back to a back pass during free
			// kicks.
			this.turno_act = turno;
			this.game_state_act = game_state;
			this.game_state_ult = game_state_last;


			// Branches below either assign or append a label for the chosen action, so it is
			// cleared first.
			GameStates.ultima_accion = string.Empty;
			datos = turno + " - " + id_equipo + " - ";
			last_player = player_controlado;
			// Weighted blend with tactic.ataque as the percentage. Example: ataque 40, goal_x 500,
			// x_start 200 gives (60*500 + 40*200)/100 = 380, so higher ataque keeps the player
			// nearer his starting x.
			goal_x2 = ((100 - GameStates.teams[id_equipo].tactic.ataque) * goal_x + GameStates.teams[id_equipo].tactic.ataque * player_controlado.x_start) / 100f;
			// Default final destination; passes and avanzar may override the steering, but this
			// field is what the rival-tracking code reads from opponents.
			player_controlado._xdestfinal = goal_x2;
			player_controlado._ydestfinal = goal_y;

			float xd;
			float yd;

			// Each branch below starts its chain with reset() and reads .resultado at the end of
			// the chain.
			PlayerConditions condiciones = new PlayerConditions(player_controlado);
			MatchConditions juego = new MatchConditions(game_state, game_state_last);

			// On the first free-kick turn the counter is set to 80 and immediately decremented to
			// 79, so the kick is taken on the 80th update spent in the free-kick state.
			if (turns_wait_freekick == 0 && game_state == GameStates.STATE_FREEKICK)
			{
				turns_wait_freekick = 80;
			}
			if (turns_wait_freekick > 0)
			{
				turns_wait_freekick--;
			}

			// During open play the tests run in this order and the first match wins; most branches
			// return, and the remaining ones fall out of the method afterwards.
			if (juego.currentStateIs(GameStates.STATE_PLAYING).resultado)
			{
				if (condiciones.hasBall().isRolRange(2, 3).AfterHisZone.resultado)
				{
					GameStates.ultima_accion =
					"1 hasball medio adelantado ";
					pasarAdelante(player_controlado);

					return;
				}
				else if (condiciones.reset().notIsRol(1).hasBall().isInFieldZoneRange(7, 7).NotDesmarcado.random(80).isInColumnRange(3, 4).resultado)
				{
					GameStates.ultima_accion =
					"8 hasball no desmarcado en area rival 60% ";
					chutarAPuerta(player_controlado);

					return;
				}
				else if (condiciones.reset().notIsRol(1).hasBall().FarFromKeeper.isInFieldZoneRange(6, 7).DesmarcadoFar.isInColumnRange(2, 5).isFarFromPoint(goal_x, goal_y).random(90).resultado)
				{
					avanzar(player_controlado, goal_x, goal_y);

					return;
				}
				else if (condiciones.reset().notIsRol(1).hasBall().random(20).isInFieldZoneRange(7, 7).DesmarcadoFar.isNotInColumnRange(2, 5).resultado)
				{
					centrar(player_controlado);

					return;
				}
				else if (condiciones.reset().notIsRol(1).hasBall().random(20).isInFieldZoneRange(7, 7).DesmarcadoFar.isInColumnRange(2, 5).resultado)
				{
					chutarAPuerta(player_controlado);

					return;
				}
				else if (condiciones.reset().notIsRol(1).hasBall().isInFieldZoneRange(7, 7).isFarFromPoint(goal_x, goal_y).DesmarcadoFar.resultado)
				{
					avanzar(player_controlado, goal_x, goal_y);

					return;
				}
				else if (condiciones.reset().notIsRol(1).hasBall().isInFieldZoneRange(7, 7).NotDesmarcado.random(50).isInColumnRange(2, 5).resultado)
				{
					chutarAPuerta(player_controlado);

					return;
				}
				else if (condiciones.reset().hasBall().isRolRange(3, 4).masDeRivalesPorDelante(8).menosDeCompisPorDelante(2).resultado)
				{
					GameStates.ultima_accion =
					"2 hasball medio-delanterio atrasado ";
					pasarAtras(player_controlado);

					return;
				}
				else if (condiciones.reset().hasBall().isRol(4).BehindHisZone.masDeRivalesJustoPorDelante(3).random(5).resultado)
				{
					GameStates.ultima_accion =
					"2 hasball medio-delanterio atrasado ";
					pasarAtras(player_controlado);

					return;
				}
				else if (condiciones.reset().hasBall().isRolRange(3, 4).BehindHisZone.isInFieldZoneRange(0, 2).resultado)
				{
					GameStates.ultima_accion =
					"2 hasball medio-delanterio atrasado ";
					pasarAdelante(player_controlado);

					return;
				}
				else if (condiciones.reset().hasBall().isRol(4).NotDesmarcado.random(5).resultado)
				{
					GameStates.ultima_accion =
					"3 hasball delanterio no desmarcado 25% ";
					pasarAdelante(player_controlado);

					return;
				}

				//golero con pelota
				else if (condiciones.reset().isRol(1).resultado)
				{
					// Any keeper reaching this test enters the branch, so a keeper without the
					// ball gets no new command in open play.
					if (((Keeper) player_controlado).hasBall(GameStates.ball) == true)
					{
						GameStates.ultima_accion =
						"6 hasball portero ";

						// While waiting_chutar is nonzero the keeper walks to his own x, 150 from
						// his own goal line, and stops within 5 units of it.
						if (((Keeper) player_controlado).waiting_chutar == 0)
						{
							pasarAdelante(player_controlado);
						}
						else
						{
							xd = player_controlado.x;

							if (id_equipo == 0)
							{
								yd = GameStates.MAXY - 150;
							}
							else
							{
								yd = 150;
							}

							float distancia = Maths.module(xd, yd, player_controlado.x, player_controlado.y);

							if (distancia < 5)
							{
								control_dir = false;
							}
							else
							{
								setControlDir(xd, yd, player_controlado);
							}
						}

						return;
					}
				}
				else if (condiciones.reset().notIsRol(1).hasBall().NotDesmarcado.random(1 + (int)(15 * (100 - GameStates.teams[id_equipo].tactic.juego) / 100)).resultado
					)
				{

					// The chance argument in this test is 1 + 15 * (100 - juego) / 100, for
					// example 1 at juego 100, 7 at juego 60 and 16 at juego 0.
					GameStates.ultima_accion =
					"7 hasball no desmarcado 50% ";
					pasarAdelante(player_controlado);

					return;
				}
				else if (condiciones.reset().hasBall().NotDesmarcado.isInFieldZoneRange(0, 0).isRolRange(2, 4).resultado)
				{
					GameStates.ultima_accion =
					"4 hasball no desmarcado en su area ";
					patadonAdelante(player_controlado);

					return;
				}
				else if (condiciones.reset().hasBall().notIsRol(1).isInFieldZoneRange(6, 7).NotDesmarcado.isNotInColumnRange(2, 5).random(30).resultado)
				{
					GameStates.ultima_accion =
					"9 hasball no desmarcado bandas en area rival 30% ";
					pasarAtras(player_controlado);

					return;
				}
				else if (condiciones.reset().hasBall().notIsRol(1).isInFieldZoneRange(7, 7).isNotInColumnRange(2, 5).resultado)
				{
					GameStates.ultima_accion =
					"10 hasball no desmarcado bandas en area rival ";
					centrar(player_controlado);

					return;
				}
				else if (condiciones.reset().hasBall().NotDesmarcado.resultado)
				{
					GameStates.ultima_accion =
					"11 hasball marcado de cerca, me separo del rival ";
					avanzar(player_controlado, goal_x2, goal_y);

					return;
				}
				else if (condiciones.reset().hasBall().notIsRol(1).isInFieldZone(7).isInColumnRange(3, 4).resultado)
				{
					GameStates.ultima_accion =
					"12 hasball en area rival ";
					chutarAPuerta(player_controlado);

					return;
				}
				else if (condiciones.reset().hasBall().notIsRol(1).isInFieldZone(7).isInColumnRange(2, 5).random(60).resultado)
				{

					GameStates.ultima_accion =
					"13 hasball en bandas rival 60% ";
					chutarAPuerta(player_controlado);

					return;
				}
				else if (condiciones.reset().notHasBall().notIsRol(1).rivalNotKeeper().RivalMarcado.BehindBallDefense.random((int)(player_controlado.prefs.agresividad * 0.33f)).resultado)
				{
					// This branch and the next one scale the chance of a challenge with
					// aggression: agresividad 90 gives random(29).
					GameStates.ultima_accion = "14 ??? ";
					zasca(player_controlado);
				}
				else if (condiciones.reset().notHasBall().notIsRol(1).rivalNotKeeper().rivalHasBall().RivalMarcado.BehindRival.random((int)(player_controlado.prefs.agresividad * 0.33f)).resultado)
				{
					GameStates.ultima_accion = "15 ??? ";
					zasca(player_controlado);
				}
				else if (condiciones.reset().notHasBall().rivalHasBall().resultado)
				{
					// Marking when the rival holds the ball.
					GameStates.ultima_accion = "16 ??? ";
					// The rival team's controlled player is taken as the man to mark.
					Player marcar = GameStates.teams[1 - id_equipo].player_controlado;
					if (marcar.instanceType == Player.INSTANCE_KEEPER)
					{
						// Against a keeper the player holds his starting x, 200 from the ball
						// toward his own goal side.
						xd = player_controlado.x_start;
						if (id_equipo == 0)
						{
							yd = GameStates.ball.y + 200;
						}
						else
						{
							yd = GameStates.ball.y - 200;
						}
					}
					else
					{
						// Otherwise the player stands 20 to his own side of the ball's destination
						// x, with y projected from the rival's velocity over one eighth of their
						// Manhattan distance.
						float tiempo_ida = player_controlado.getManhatanDistance(marcar);
						if (player_controlado.x < GameStates.ball.destination_x)
						{
							xd = GameStates.ball.destination_x - 20;
						}
						else
						{
							xd = GameStates.ball.destination_x + 20;
						}
						yd = marcar.y + marcar.vy * tiempo_ida / 8;
					}
					setControlDir(xd, yd, player_controlado);
				}
				else if (condiciones.reset().notHasBall().rivalNotKeeper().resultado)
				{
					// Loose ball: chase or intercept it, with control_dir reset to true so the
					// final setControlDir runs unless a later step clears it.
					GameStates.ultima_accion = "17 ??? ";

					control_dir = true;
					// Recompute when the player changed, the ball is almost still on all three
					// axes, or its destination moved more than 20 from the cached point; otherwise
					// the old target is reused and its random offset stays stable.
					if (ultimo_player_controlado == null || !player_controlado.Equals(ultimo_player_controlado) || (Math.Abs(GameStates.ball.vx) < 1 && Math.Abs(GameStates.ball.vy) < 1 && Math.Abs(GameStates.ball.vz) < 1) || Maths.module(dest_x_calculado, dest_y_calculado, GameStates.ball.destination_x, GameStates.ball.destination_y) > 20)
					{
						dest_x_calculado = GameStates.ball.destination_x;
						dest_y_calculado = GameStates.ball.destination_y;
						Player player = player_controlado;
						BallGameObject ball = GameStates.ball;
						//punto donde quiero cortar el balón:
						//recta balón
						float Ax1 = ball.destination_x - ball.x;
						// A is the ball's travel vector and B is perpendicular to it; the cut
						// point is where the line through the player along B meets the ball's
						// path, the closest point of that path to the player.
						float Ay1 = ball.destination_y - ball.y;
						//rect perpendicular
						float Bx1 = - Ay1;
						// B is A rotated a quarter turn, so By1 / Bx1 is the negative reciprocal
						// of A's slope whenever both slopes exist.
						float By1 = Ax1;
						//velocidad balón
						float vx1 = ball.vx;
						float vy1 = ball.vy;
						//punto corte
						float cxt1 = 0;
						float cyt1 = 0;
						bool nos_cruzamos = false;
						if (Bx1 == 0 && Ax1 == 0) {}
						else if (Ax1 == 0)
						{
							// Vertical ball path: then By1 is 0, so the cut is at the ball's x and
							// the player's y.
							cxt1 = ball.x;
							cyt1 = (By1 / Bx1) * (cxt1 - player.x) + player.y;
							nos_cruzamos = true;
						}
						else if (Bx1 == 0)
						{
							// Horizontal ball path: the cut is at the player's x on the ball's
							// line.
							cxt1 = player.x;
							cyt1 = (Ay1 / Ax1) * (cxt1 - ball.x) + ball.y;
							nos_cruzamos = true;
						}
						else
						{
							//intersección de dos rectas
							//ecuación de cada una
							//hallar r o m
							//igualar

							if (By1 / Bx1 == Ay1 / Ax1) {//rectas paralelas
							}
							else
							{
								// Solves y = mA(x - ball.x) + ball.y against y = mB(x - player.x)
								// + player.y for x, then substitutes into the player's line.
								cxt1 = (((Ay1 / Ax1) * ball.x - ball.y - (By1 / Bx1) * player.x + player.y) / ((Ay1 / Ax1) - (By1 / Bx1)));
								cyt1 = (By1 / Bx1)*(cxt1 - player.x) + player.y;
								nos_cruzamos = true;
							}
						}
						//solo aplicamos si el punto del cruce está entre el actual y el del destino del balón
						if (nos_cruzamos && Maths.between(cyt1, ball.y, ball.destination_y))
						{
							// The player is assumed to cover 4 units per turn; the ball is
							// advanced by its velocity for that many turns, and the cut is used
							// only if the ball would then be within 150 of it. Example: cut 200
							// away gives 50 turns, so with vx = 2 the ball is predicted 100
							// further along x.
							float t_balltocut = Maths.module(player.x, player.y, cxt1, cyt1);
							float t_carrera = t_balltocut/4.0f;
							float bx = ball.x + vx1 * t_carrera;
							float by = ball.y + vy1 * t_carrera;
							float dist_balon_corte = Maths.module(bx, by, cxt1, cyt1);
							if (dist_balon_corte < 150)
							{
								dest_x_calculado = cxt1;
								dest_y_calculado = cyt1;
							}
						}
						//random offset
						float max_offset = 10 * (1 - player_controlado.prefs.tecnica / 99.0f);

						// Offset up to ±5 at tecnica 0, shrinking linearly to 0 at tecnica 99.
						dest_x_calculado += (float)(r.NextDouble()-0.5) * max_offset;
						dest_y_calculado += (float)(r.NextDouble()-0.5) * max_offset;

						ultimo_player_controlado = player_controlado;
					}

					float dist_balon = Maths.module(player_controlado.x, player_controlado.y, GameStates.ball.x, GameStates.ball.y);

					//zasca
					if (dist_balon < 50 && GameStates.ball.z > 40)
					{
						// With a high ball within 50, challenge if the ball's next position is no
						// farther away, otherwise with an aggression-scaled chance.
						float dist_balon_sig = Maths.module(player_controlado.x, player_controlado.y, GameStates.ball.x + GameStates.ball.vx, GameStates.ball.y + GameStates.ball.vy);
						if (dist_balon_sig <= dist_balon || condiciones.reset().random((int)(player_controlado.prefs.agresividad*0.25f)).resultado)
						{
							zasca(player_controlado);
							return;
						}
					}

					xd = dest_x_calculado;
					yd = dest_y_calculado;

					// The cached point is overridden according to what the rival's controlled
					// player is doing.
					if (GameStates.teams[1 - id_equipo].player_controlado != null)
					{
						if (GameStates.teams[1 - id_equipo].player_controlado.instanceType == Player.INSTANCE_KEEPER)
						{
							// Against a keeper, hold the starting x and stay 150 from the ball
							// toward the goal this team attacks.
							xd = player_controlado.x_start;
							if (id_equipo == 0)
							{
								yd = GameStates.ball.y - 150;
							}
							else
							{
								yd = GameStates.ball.y + 150;
							}
						}
						else if (GameStates.teams[1 - id_equipo].player_controlado.hasBall(GameStates.ball))
						{
							// Rival dribbling: aim at a point ahead of him along the average of
							// his velocity heading and his heading to his final destination.
							float offsetax = GameStates.teams[1 - id_equipo].player_controlado.vx;
							float offsetay = GameStates.teams[1 - id_equipo].player_controlado.vy;

							float ang = 0;
							if (offsetax != 0 || offsetay != 0)
							{
								float ang0 = (float)Math.Atan2(offsetay, offsetax);

								offsetax = GameStates.teams[1 - id_equipo].player_controlado._xdestfinal - GameStates.teams[1 - id_equipo].player_controlado.x;
								offsetay = GameStates.teams[1 - id_equipo].player_controlado._ydestfinal - GameStates.teams[1 - id_equipo].player_controlado.y;
								float ang1 = (float)Math.Atan2(offsetay, offsetax);
								ang = (ang0 + ang1) / 2;
							}
							else
							{
								offsetax = GameStates.teams[1 - id_equipo].player_controlado._xdestfinal - GameStates.teams[1 - id_equipo].player_controlado.x;
								offsetay = GameStates.teams[1 - id_equipo].player_controlado._ydestfinal - GameStates.teams[1 - id_equipo].player_controlado.y;
								ang = (float)Math.Atan2(offsetay, offsetax);
							}

							float dm = 0;

							// dm is a quarter of the rival's distance to this team's own goal
							// line, capped at 50. Example: rival 120 from that line gives dm = 30.
							if (id_equipo == 1)
							{
								dm = GameStates.teams[1 - id_equipo].player_controlado.y / 4;
							}
							else
							{
								dm = (GameStates.MAXY - GameStates.teams[1 - id_equipo].player_controlado.y) / 4;
							}
							if (dm > 50)
							{
								dm = 50;
							}

							xd = dm * (float)Math.Cos(ang) + GameStates.teams[1 - id_equipo].player_controlado.x;
							yd = dm * (float)Math.Sin(ang) + GameStates.teams[1 - id_equipo].player_controlado.y;
						}
						else
						{
							xd = dest_x_calculado;
						}

					}
					else
					{
						xd = dest_x_calculado;
					}

					// Keeps the target at least 5 units inside both touchlines.
					if (xd < 5)
					{
						xd = 5;
					}
					if (xd > GameStates.MAXX - 5)
					{
						xd = GameStates.MAXX - 5;
					}

					// When within 12 of a ball higher than 20, the player heads for the attacking
					// target instead of the ball.
					float distbomba = Maths.module(player_controlado.x, player_controlado.y, GameStates.ball.x, GameStates.ball.y);
					if (distbomba < 12)
					{
						if (GameStates.ball.z > 20)
						{
							xd = goal_x2;
							yd = goal_y;
						}
					}
					else if (distbomba < 2)
					{
						control_dir = false;
					}

					// Reached with control_dir still true unless an earlier step cleared it.
					if (control_dir)
					{
						setControlDir(xd, yd, player_controlado);
					}

				}
				else if (condiciones.reset().hasBall().resultado)
				{
					// Last open-play fallback: the ball carrier matched none of the earlier tests.
					GameStates.ultima_accion =
					"18 ??? ";
					avanzar(player_controlado, goal_x2, goal_y);
				}
			}
			else if (juego.reset().currentStateIs(GameStates.STATE_FREEKICK).resultado)
			{
				// The restart is taken only once the countdown reaches 0, and its kind is inferred
				// from the previous game state.
				if (turns_wait_freekick == 0)
				{
					if (juego.reset().lastStateIs(GameStates.STATE_GOALKICK).resultado)
					{
						GameStates.ultima_accion +=
						"19 ??? ";
						saquedePuerta(player_controlado);

						return;
					}
					else if (juego.reset().lastStateIs(GameStates.STATE_CORNER).resultado)
					{
						GameStates.ultima_accion +=
						"20 ??? ";
						centrar(player_controlado);

						return;
					}
					else if (juego.reset().lastStateIs(SceneGame.GAME_START).resultado)
					{
						GameStates.ultima_accion +=
						"21 ??? ";
						pasarAtras(player_controlado);

						return;
					}
					else if (juego.reset().lastStateIs(GameStates.STATE_THROW_IN).resultado)
					{
						pasarCercano(player_controlado);

						return;
					}
					else if (juego.reset().lastStateIs(SceneGame.GAME_GOAL).resultado)
					{
						GameStates.ultima_accion +=
						"22 ??? ";
						pasarAtras(player_controlado);

						return;
					}
					else if (condiciones.reset().hasBall().isInFieldZoneRange(5, 7).isInColumnRange(2, 5).resultado)
					{
						// After the listed previous states, a carrier in zones 5–7 and columns 2–5
						// shoots; otherwise the fallback passes forward.
						GameStates.ultima_accion +=
						"23 ??? ";
						chutarAPuerta(player_controlado);

						return;
					}
					GameStates.ultima_accion +=
					"24 ??? ";
					pasarAdelante(player_controlado);

					return;
				}
				else if (condiciones.reset().hasBall().resultado)
				{
					// While the countdown runs, the taker only turns toward the goal.
					GameStates.ultima_accion +=
						"25 ??? ";
					setControlDir(goal_x, goal_y, player_controlado);

					return;
				}
			}
		}

		/// <summary>
		/// Stores the unit vector toward (xd, yd). Example: player at (0,0), target (3,4) gives
		/// (0.6, 0.8); a zero distance clears control_dir instead of dividing by zero.
		/// </summary>
		private void setControlDir(float xd, float yd, Player player_controlado)
		{
			float modul = Maths.module(xd, yd, player_controlado.x, player_controlado.y);
			if (modul > 0)
			{
				control_dirx = (xd - player_controlado.x) / modul;
				control_diry = (yd - player_controlado.y) / modul;
				control_dir = true;
			}
			else
			{
				control_dir = false;
			}
		}

		/// <summary>
		/// Candidates are unmarked teammates, judged by tactic.juego, lying between the player's y
		/// and his own goal line.
		/// </summary>
		private void pasarAtras(Player player_controlado)
		{
			PlayersFilter filter = new PlayersFilter().getJugadoresEquipo(id_equipo).getJugaresDesmarcados(GameStates.teams[id_equipo].tactic.juego).getJugaresEntreLineas(player_controlado.y, own_goal_y).eliminame(player_controlado);
			Player pasarle = null;

			// A DEL passes to the nearest candidate; other roles pass to the most advanced one.
			if (player_controlado._rol == DemarcacionType.DEL)
			{
				pasarle = filter.getPlayerMasCercano(player_controlado);
			}
			else
			{
				pasarle = filter.PlayerMasAdelantado;
			}

			if (pasarle != null)
			{
				GameStates.ultima_accion += "pasar atras";
				pasar(player_controlado, pasarle.x, pasarle.y, false);
			}
			else
			{
				// turnos_parado is also raised by avanzar, which calls back here once it exceeds
				// 50; this branch then passes instead of calling patadonAdelante, which ends that
				// cycle.
				if (player_controlado.turnos_parado > 50)
				{
					// filter had no qualifying player above, so the nearest of all teammates is taken.
					pasarle = filter.reset().getJugadoresEquipo(id_equipo).eliminame(player_controlado).getPlayerMasCercano(player_controlado);
					pasar(player_controlado, pasarle.x, pasarle.y, false);
					GameStates.ultima_accion += "pasar atras";
				}
				else
				{
					patadonAdelante(player_controlado);
				}
			}
		}

		private void pasarAdelante(Player player_controlado)
		{
			// Candidates lie between the player and the attacking goal line, are unmarked and not
			// offside; the pick also weighs juego, ataque and the current offensiveness.
			Player pasarle = new PlayersFilter().getJugadoresEquipo(id_equipo).eliminame(player_controlado)
				.getJugaresDesmarcados(GameStates.teams[id_equipo].tactic.juego)
				.getJugaresEntreLineas(player_controlado.y, goal_y)
				.NotOffside.getPlayerMasCercanoDesmarcadoTipoJuego(player_controlado,
					GameStates.teams[id_equipo].tactic.juego,
					GameStates.teams[id_equipo].tactic.ataque, offensiveness);

			if (pasarle != null)
			{
				float xd = pasarle.x;
				float yd = pasarle.y;

				GameStates.ultima_accion += "pasar adelante";
				pasar(player_controlado, xd, yd, false);
			}
			else
			{
				// With no receiver, a coin flip (or being a keeper) chooses between trying a shot
				// or back pass and dribbling on.
				int random = r.Next(2);
				if ((random == 0) || player_controlado.instanceType == Player.INSTANCE_KEEPER)
				{
					// A shot is tried only from the fifth of the pitch nearest the attacking goal
					// line: team 0 below 0.2 * MAXY, team 1 above 0.8 * MAXY.
					if ((player_controlado._equipo == 0 && player_controlado.y < GameStates.MAXY * 2 / 10) || (player_controlado._equipo == 1 && player_controlado.y > GameStates.MAXY * 8 / 10))
					{
						chutarAPuerta(player_controlado);
					}
					else
					{
						// If neither the free-kick state nor NotDesmarcadoFar holds, no command is
						// set in this branch this turn.
						PlayerConditions condiciones = new PlayerConditions(player_controlado);
						if (game_state_act == GameStates.STATE_FREEKICK || condiciones.NotDesmarcadoFar.resultado)
						{
							pasarAtras(player_controlado);
						}
					}
				}
				else
				{
					avanzar(player_controlado, goal_x2, goal_y);
				}
			}
		}

		private void pasarCercano(Player player_controlado)
		{
			// Used for throw-ins: the nearest teammate, with the throw-in flag set so pasar skips
			// aiming adjustments.
			Player pasarle = new PlayersFilter().getJugadoresEquipo(id_equipo).eliminame(player_controlado).getPlayerMasCercano(player_controlado);

			if (pasarle != null)
			{

				float xd = pasarle.x;
				float yd = pasarle.y;

				pasar(player_controlado, xd, yd, true);
			}
			else
			{
				// Fallback pick from the same teammate set.
				pasarle = new PlayersFilter().getJugadoresEquipo(id_equipo).eliminame(player_controlado).UnoCualquiera;

				float xd = pasarle.x;
				float yd = pasarle.y;

				pasar(player_controlado, xd, yd, true);
			}
		}

		/// <summary>
		/// Sets a kick toward (x, y). Normal passes get their target moved, may be delayed or
		/// cancelled, and receive accuracy noise; throw-ins skip all of that.
		/// </summary>
		private void pasar(Player player_controlado, float x, float y, bool bThrowIn)
		{
			// Throw-in: 75% of the force from buscarFuerzaShoot, no side value, and the target
			// exactly as given.
			if (bThrowIn)
			{
				setControlDir(x, y, player_controlado);

				float distp = Maths.module(player_controlado.x, player_controlado.y, x, y);
				float[] ft = BallGameObject.buscarFuerzaShoot(distp, 0);

				control_s = true;
				control_s_force = (int)(ft[1] * 0.75f);
				control_s_y = ft[2];
				control_s_x = 0;

				// Both teams' offside snapshots are refreshed at the kick; the rival's call passes
				// true.
				GameStates.teams[player_controlado._equipo].updateOffsidePase();
				GameStates.teams[1 - player_controlado._equipo].updateOffsidePase(true);

				player_controlado.pases_total++;

				return;
			}

			float factor_paralabanda = 30;
			// dist_seguridad = (1 - |dx| / MAXX)^2, clamped to 0..1, so the more vertical the
			// pass, the further the target is pushed toward the attacking goal: 30 units for dx =
			// 0, 7.5 for dx = MAXX / 2.
			float dist_seguridad = Math.Abs(player_controlado.x - x) / GameStates.MAXX;
			if (dist_seguridad > 1)
			{
				dist_seguridad = 1;
			}
			if (dist_seguridad < 0)
			{
				dist_seguridad = 0;
			}
			dist_seguridad = 1 - dist_seguridad;
			dist_seguridad *= dist_seguridad;

			float factor_ptobanda = factor_paralabanda * dist_seguridad;

			// Within MAXY / 3 of the attacking line the target x is pulled toward the middle, up
			// to 20% of its distance from MAXX / 2 at the line itself.
			float distportería = Math.Abs(goal_y - y) / (GameStates.MAXY / 3);
			if (distportería > 1)
			{
				distportería = 1;
			}
			if (distportería < 0)
			{
				distportería = 0;
			}
			distportería = 1 - distportería;
			float factor_paralamitad = GameStates.MAXX / 2 - x;
			x = x + (distportería * factor_paralamitad * 0.2f);

			// Team 0 attacks toward y = 0, hence the minus sign.
			y = y + factor_ptobanda * ((id_equipo == 0) ? -1 : 1);

			float angp = Maths.angle(player_controlado.x, player_controlado.y, x, y);
			float angp2 = Maths.angle(player_controlado.vx, player_controlado.vy);

			// In open play a field player facing more than 90° away from the pass direction only
			// turns this turn; control_s is not set.
			if (SceneGame.game_state == GameStates.STATE_PLAYING && player_controlado.instanceType != Player.INSTANCE_KEEPER)
			{
				float dif_ang = Math.Abs(angp - angp2);
				if (dif_ang > Math.PI / 2)
				{
					setControlDir(x, y, player_controlado);
					return;
				}
			}




			// The first rival found inside the angular window and closer than the target stops the
			// scan: it switches buscarFuerzaShoot to mode 1, or cancels the pass entirely if he
			// stands within 30 * pase / 99.
			float diss = Maths.module(player_controlado.x, player_controlado.y, x, y);
			bool resetear_r = false;
			bool intersectado_de_raiz = false;
			// Half-width of the window: PI/24 at juego 100, up to PI/12 at juego 0.
			float angulo_minimo_analisis = (PI / 24) * (1 + (100f - GameStates.teams[id_equipo].tactic.juego) / 100f);
			foreach (Player player in GameStates.teams[1 - player_controlado._equipo].main_players)
			{
				float anga = Maths.angle(player_controlado.x, player_controlado.y, player.x, player.y);

				float dife = Math.Abs(anga - angp);

				if (dife <= angulo_minimo_analisis)
				{
					float dis = Maths.module(player_controlado.x, player_controlado.y, player.x, player.y);
					
					if (dis < diss)
					{
						resetear_r = true;

						float player_power = player_controlado.prefs.pase;
						if (player_controlado.instanceType == Player.INSTANCE_KEEPER)
						{
							player_power = player_controlado.prefs.paradas;
						}

						if (dis < 30 * player_power / 99)
						{
							intersectado_de_raiz = true;
						}

						break;
					}
				}
			}

			if (intersectado_de_raiz)
			{
				return;
			}

			float power = player_controlado.prefs.pase;
			if (player_controlado.instanceType == Player.INSTANCE_KEEPER)
			{
				power = player_controlado.prefs.paradas;
			}
			// Aiming noise scales with distance and missing skill. Example: 400 units at pase 50
			// gives max_random ≈ 49.5, so each axis moves up to about ±25.
			float max_random = diss / 4 * (1 - power / 99);
			float ox = (float)((r.NextDouble() - 0.5) * max_random);
			float oy = (float)((r.NextDouble() - 0.5) * max_random);

			x += ox;
			y += oy;

			float destdif = Maths.module(0, 0, ox, oy);

			// A pass is counted as accurate when the noise is under 3.1% of its length; if it also
			// ends with y ≤ 200 for team 0 or y ≥ 1180 for team 1, it counts as an assist.
			if (Math.Abs(destdif / diss) < 0.031f)
			{
				if ((y <= 200 && player_controlado._equipo == 0) || (y >= 1180 && player_controlado._equipo == 1))
				{
					player_controlado.asistencias++;
				}
				player_controlado.pases_ok++;
			}

			setControlDir(x, y, player_controlado);
			// The distance is recomputed because the noise moved the target.
			diss = Maths.module(player_controlado.x, player_controlado.y, x, y);
			float[] f = BallGameObject.buscarFuerzaShoot(diss, ((resetear_r) ? 1 : 0));
			control_s = true;
			control_s_force = (int)f[1];
			control_s_y = f[2];

			// Side value grows with length: 0 length gives -0.1, MAXY / 2 gives 0, and MAXY or
			// more gives 0.1.
			control_s_x = diss / GameStates.MAXY;
			if (control_s_x > 1)
			{
				control_s_x = 1;
			}
			control_s_x = control_s_x * 0.2f - 0.1f;


			GameStates.teams[player_controlado._equipo].updateOffsidePase();
			GameStates.teams[1 - player_controlado._equipo].updateOffsidePase(true);

			player_controlado.pases_total++;

		}

		private void saquedePuerta(Player player_controlado)
		{
			Player pasarle = new PlayersFilter().getJugadoresEquipo(id_equipo).JugaresDesmarcados.getJugaresEntreLineas(player_controlado.y, goal_y).getJugaresPorLinea(3).eliminame(player_controlado).UnoCualquiera;

			if (pasarle != null)
			{
				GameStates.ultima_accion += "chutar a puerta";
				pasar(player_controlado, pasarle.x, pasarle.y, false);
			}
			else
			{
				patadonAdelante(player_controlado);
			}
		}

		private void centrar(Player player_controlado)
		{
			// The receiver is any teammate in columns 2–5 and zones 6–7; with none, the ball is
			// passed back.
			Player targetPlayer = new PlayersFilter().getJugadoresEquipo(id_equipo).isInColumnRange(2, 5).isInFieldZoneRange(6, 7).eliminame(player_controlado).UnoCualquiera;

			if (targetPlayer != null)
			{
				GameStates.ultima_accion += "centrar";

				// Clamped to stay at least 30 inside both goal lines.
				float desty = targetPlayer.y;

				if (desty < 30)
				{
					desty = 30;
				}
				else if (desty > GameStates.MAXY - 30)
				{
					desty = GameStates.MAXY - 30;
				}

				// The target x lands 50–150 beyond the receiver, on the side away from the kicker.
				pasar(player_controlado, targetPlayer.x + (50 + 100 * (float)r.NextDouble()) * ((player_controlado.x <= targetPlayer.x) ? 1 : -1), desty, false);
			}
			else
			{
				pasarAtras(player_controlado);
			}
		}	

		/// <summary>
		/// Chooses a point on the goal line, adds skill-dependent scatter, clamps it, sets height
		/// and spin, then either places the ball or hits it hard.
		/// </summary>
		private void chutarAPuerta(Player player_controlado)
		{
			Keeper keeper = GameStates.teams[1 - id_equipo].keeper;

			float xd = 0;
			float yd = 0;
			if (id_equipo == 1)
			{
				yd = GameStates.MAXY;
			}

			// Extends the line from the shooter through the keeper to the goal line, which gives
			// where the keeper blocks; when both share a y, xd stays 0.
			if (keeper.y != player_controlado.y)
			{
				xd = ((keeper.x - player_controlado.x) / (keeper.y - player_controlado.y)) * (yd - player_controlado.y) + player_controlado.x;
			}

			// Outside the posts it aims at the goal centre; inside, toward the post farther from
			// that line, with a 1-in-10 switch to the other post.
			if (xd < GameStates.GOAL_MINX || xd > GameStates.GOAL_MAXX)
			{
				xd = goal_x;
			}
			else
			{
				float dist_posteizq = Math.Abs(xd - GameStates.GOAL_MINX);
				float dist_postedch = Math.Abs(xd - GameStates.GOAL_MAXX);


				float dist_poste_mascerca = 0;

				int numposteponer = 0;

				if (dist_posteizq > dist_postedch)
				{
					numposteponer = 0;
				}
				else
				{
					numposteponer = 1;
				}

				int rnd = r.Next(10);

				if (rnd == 0)
				{
					numposteponer = 1 - numposteponer;
				}

				if (numposteponer == 0)
				{
					dist_poste_mascerca = dist_posteizq;
					// Goes halfway to the chosen post, then a quarter of the post distance
					// further. Example with posts at 400 and 600 and xd 550: left post, 475 - 37.5
					// = 437.5.
					xd = (GameStates.GOAL_MINX + xd) / 2;
					xd -= dist_poste_mascerca / 4;
				}
				else
				{
					dist_poste_mascerca = dist_postedch;
					xd = (GameStates.GOAL_MAXX + xd) / 2;
					xd += dist_poste_mascerca / 4;
				}

			}

			float factor_tiro = 0;
			if (game_state_ult == GameStates.STATE_PENALTY)
			{
				// Penalty: skill plus five times tiro_penaltis, reduced by 10 per two goals of a
				// lead over 3 (integer halving: a lead of 5 costs 20), clamped to 0..99.
				factor_tiro = player_controlado.prefs.tiro + player_controlado.prefs.tiro_penaltis * 5;
				if (dif_goles > 3)
				{
					factor_tiro -= ((dif_goles / 2) * 10);
				}

				if (factor_tiro > 99)
				{
					factor_tiro = 99;
				}
				if (factor_tiro < 0)
				{
					factor_tiro = 0;
				}

				// Scatter with standard deviation (99 - factor_tiro) / 20, so from about 0 to 5.
				xd = Maths.NormalRandom(xd, (99 - factor_tiro) / 20);

				// The keeper dives at random when a draw exceeds tiro_penaltis / 7.
				float portero = keeper.prefs.tiro_penaltis / 7.0f;
				if (r.NextDouble() > portero)
				{
					keeper.saltarRandom();
				}
			}
			else
			{
				factor_tiro = player_controlado.prefs.tiro;
				if (dif_goles > 3)
				{
					factor_tiro -= ((dif_goles / 2) * 10);
				}
				else
				{
					// Unless leading by more than 3, skill is scaled by 0.5 + 0.1 *
					// limitador_tiro_equipo: half at 0, full at 5. The counter rises with every
					// shot at the end of this method.
					float eq_lim = GameStates.teams[player_controlado._equipo].limitador_tiro_equipo;
					factor_tiro *= (0.5f + (eq_lim * 0.1f));
				}
				//mejorar efectividad del tiro si el portero esta al lado contrario
				if (keeper.x < GameStates.GOAL_MINX || keeper.x > GameStates.GOAL_MAXX)
				{
					// A keeper outside the posts and a shooter inside them within 120 of the goal
					// line give the maximum factor.
					if (player_controlado.x > GameStates.GOAL_MINX && player_controlado.x < GameStates.GOAL_MAXX && Math.Abs(player_controlado.y - yd) < 120)
					{
						factor_tiro = 99;
					}
				}

				if (factor_tiro < 0)
				{
					factor_tiro = 0;
				}
				// Deviation (180 - f²/85) / 20 * 15: about 48.5 at f = 99 and 135 at f = 0.
				float desviacion_factor_tiro = (180 - factor_tiro * factor_tiro / 85) / 20 * 15;

				if (desviacion_factor_tiro < 0)
				{
					desviacion_factor_tiro = 0;
				}

				xd = Maths.NormalRandom(xd, desviacion_factor_tiro);
			}


			// Final x is kept within 362..636.
			if (xd < 362)
			{
				xd = 362;
			}
			if (xd > 636)
			{
				xd = 636;
			}

			yd = goal_y;

			// One shot in three uses the low range [-0.6, -0.6 + 0.3k], the rest use [-0.425,
			// 0.425k], with k = (99 - factor_tiro) / 99.
			int gorragola = r.Next(3);

			if (gorragola == 0)
			{
				control_s_y = (float)r.NextDouble() * (0.5f * ((99 - factor_tiro) / 99)) - 1;
				control_s_y *= 0.6f;
			}
			else
			{
				control_s_y = (float)r.NextDouble() * (0.5f + 0.5f * ((99 - factor_tiro) / 99)) - 0.5f;
				control_s_y *= 0.85f;
			}

			// Free kicks and shots with a wall raise the vertical value by 0.3.
			if (game_state_ult == GameStates.STATE_FREEKICK || GameStates.hay_barrera)
			{
				control_s_y += 0.3f;
			}

			setControlDir(xd, yd, player_controlado);
			GameStates.ultima_accion += "tiro a gol";

			bool chutar = true;
			// Equal signs mean the keeper is between shooter and goal line; a ratio of 0.75–1.33
			// means he stands about halfway, and he must be more than 80 off his line.
			float dist_al_portero = keeper.y - goal_y;
			float dist_agola = player_controlado.y - keeper.y;
			if ((dist_al_portero > 0 && dist_agola > 0) || (dist_al_portero < 0 && dist_agola < 0))
			{
				float rat_dist_al_port = dist_agola / dist_al_portero;
				if (rat_dist_al_port >= 0.75f && rat_dist_al_port <= 1.33f && Math.Abs(dist_al_portero) > 80)
				{
					//30% chutarla fuerte si el portero esta saliendo y muy cerca
					if (r.Next(20) <= 5)
					{
						// 6 of 20 draws, so 30%: a placed shot with buscarFuerzaShoot mode 1,
						// which also replaces control_s_y.
						float distD = Maths.module(player_controlado.x, player_controlado.y, xd, yd);
						float[] f = BallGameObject.buscarFuerzaShoot(distD, 1);

						control_s = true;
						control_s_force = (int)f[1];
						control_s_y = f[2];

						control_s_x = distD / GameStates.MAXY;
						if (control_s_x > 1)
						{
							control_s_x = 1;
						}
						control_s_x = control_s_x * 0.2f - 0.1f;

						chutar = false;
					}
				}
			}

			if (chutar)
			{
				control_s = true;
				// Power shot: force is 20 + 40 * tiro / 99 + 5 * rompe_redes, and the side value
				// is random within ±0.7 * 0.9 * force / 45. Example: tiro 99, rompe_redes 0 gives
				// force 60 and side within ±0.84.
				control_s_force = (20 + (int)(40 * player_controlado.prefs.tiro / 99)) + (int)player_controlado.prefs.rompe_redes * 5;
				float max_ref = control_s_force * 0.9f / 45;

				control_s_x = -max_ref + (float) (r.NextDouble() * 2 * max_ref);
				control_s_x *= 0.7f;
			}

			player_controlado.tiros_total++;

			GameStates.teams[player_controlado._equipo].updateOffsidePase();
			GameStates.teams[1 - player_controlado._equipo].updateOffsidePase(true);

			GameStates.teams[player_controlado._equipo].limitador_tiro_equipo++;
		}

		private void patadonAdelante(Player player_controlado)
		{
			// Band of x values 10 inside 362..636; ry is the same line as own_goal_y.
			float minx = 362 + 10;
			float maxx = 636 - 10;

			float ry = (id_equipo == 0) ? GameStates.MAXY : 0;

			bool patadon = false;
			// A kick is considered only with a rival within 30 and for field players; otherwise
			// the ball goes to a random point within ±150 of the player's x and of midfield.
			if (player_controlado.distancia_rival < 30 && player_controlado.instanceType != Player.INSTANCE_KEEPER)
			{
				// Standing still: no kick, the player dribbles instead. Moving only along y: kick
				// unless x is in the band. Moving only along x: always kick.
				if (player_controlado.vx == 0 && player_controlado.vy == 0)
				{
					patadon = false;
				}
				else if (player_controlado.vx == 0 && player_controlado.vy != 0)
				{
					if (player_controlado.x >= minx && player_controlado.x <= maxx)
					{
						patadon = false;
					}
					else
					{
						patadon = true;
					}
				}
				else if (player_controlado.vx != 0 && player_controlado.vy == 0)
				{
					patadon = true;
				}
				else if ((id_equipo == 0 && player_controlado.vy > 0) || (id_equipo == 1 && player_controlado.vy < 0))
				{
					// Here vx and vy are both nonzero and the heading points toward ry; rx is
					// where it crosses that line, and a crossing inside the band means no kick.
					float rx = ((ry - player_controlado.y) / (player_controlado.vy / player_controlado.vx)) + player_controlado.x;
					if (rx >= minx && rx <= maxx)
					{
						patadon = false;
					}
					else
					{
						patadon = true;
					}
				}
				else
				{
					patadon = true;
				}
			}
			else
			{
				float xd = (float) r.NextDouble() * 300 - 150 + player_controlado.x;
				float yd = GameStates.MAXY / 2.0f + (float) r.NextDouble() * 300 - 150;
				pasar(player_controlado, xd, yd, false);

				return;
			}
		
			if (patadon)
			{
				// The kick goes 300 units along the current velocity heading.
				float ang = (float)Math.Atan2(player_controlado.vy, player_controlado.vx);

				float distancia = 300;

				float xd = distancia * (float)Math.Cos(ang) + player_controlado.x;
				float yd = distancia * (float)Math.Sin(ang) + player_controlado.y;

				pasar(player_controlado, xd, yd, false);

				// Overrides pasar's side and height: side within ±0.125, height within [-0.18,
				// 0.42].
				control_s_x = ((float)r.NextDouble() - 0.5f) * 0.25f;
				control_s_y = ((float)r.NextDouble() - 0.3f) * 0.6f;
			}
			else
			{
				avanzar(player_controlado, goal_x2, goal_y);
			}
		}

		/// <summary>
		/// Runs at the ball with a fixed force of 100; control_s_x and control_s_y are left at
		/// their previous values.
		/// </summary>
		private void zasca(Player player_controlado)
		{
			float x = GameStates.ball.x;
			float y = GameStates.ball.y;

			setControlDir(x, y, player_controlado);

			control_s = true;
			control_s_force = 100;
		}
	
		/// <summary>
		/// Shifts by ang_origen and wraps into 0..2π. Example: ang_origen π, angx π/2 gives 3π/2.
		/// </summary>
		public virtual float convertirAng(float angx)
		{
			angx -= ang_origen;
			while (angx < 0)
			{
				angx += (float)(2 * Math.PI);
			}
			while (angx > (2 * Math.PI))
			{
				angx -= (float)(2 * Math.PI);
			}
			return angx;
		}

		/// <summary>
		/// Pulls an angle toward the middle of [minang, maxang], keeping 1/1.4 of its offset.
		/// Example: range 0..2, a1 0 gives 1 - 0.714 = 0.286.
		/// </summary>
		public virtual float transformarAng(float a1, float minang, float maxang)
		{
			float mid = (minang + maxang) / 2;

			float difx = mid - a1;
			difx /= 1.4f;

			a1 = mid - difx;
			return a1;
		}

		/// <summary>
		/// Picks a heading toward (destx, desty) through the widest, emptiest gap between nearby
		/// rivals, steps 50 units along it, or stops when the gap is too narrow.
		/// </summary>
		public virtual void avanzar(Player player_controlado, float destx, float desty)
		{
			// Example: as_del_eslalom 5 gives 300, and the sector edges then count as obstacles at
			// 75.
			mindist = 200 + player_controlado.prefs.as_del_eslalom * 20;
			angulos.Clear();
			float difx = destx - player_controlado.x;
			float dify = desty - player_controlado.y;

			float ptox = difx;
			float ptoy = dify;

			// Points away from the destination; the cone of ±angulo_libre around it is the
			// excluded backward direction.
			ang_port = (float)Math.Atan2(dify, difx) + PI;

			// How far the player stands inside his own half, 0 in the rival half.
			float dist_campo_propio = 0;
			if (id_equipo == 0)
			{
				if (player_controlado.y < GameStates.MAXY / 2)
				{
					dist_campo_propio = Math.Abs(GameStates.MAXY / 2 - player_controlado.y);
				}
				else
				{
					dist_campo_propio = 0;
				}

			}
			else if (player_controlado.y > GameStates.MAXY / 2)
			{
				dist_campo_propio = Math.Abs(GameStates.MAXY / 2 - player_controlado.y);
			}
			else
			{
				dist_campo_propio = 0;
			}
			// The excluded cone widens with depth in the own half, with a floor of PI/16 either
			// side.
			angulo_libre = PI * dist_campo_propio / (GameStates.MAXY / 2);
			if (angulo_libre < PI / 16)
			{
				angulo_libre = PI / 16;
			}

			// Converted below with ang_origen = minang, the sector runs from 0 to 2π - 2 *
			// angulo_libre, covering every direction except the backward cone.
			minang = ang_port + angulo_libre;
			maxang = ang_port - angulo_libre;

			// Within 20 of a touchline or goal line the sector is replaced by fixed bounds.
			float marginx = 20;

			if (player_controlado.x < marginx)
			{
				if (player_controlado.y > GameStates.MAXY - marginx)
				{
					minang = -PI / 2;
					maxang = (2 * PI);
				}
				else if (player_controlado.y < marginx)
				{
					minang = (2 * PI);
					maxang = PI / 2;
				}
				else
				{
					minang = -PI / 2;
					maxang = PI / 2;
				}
			}
			else if (player_controlado.x > GameStates.MAXX - marginx)
			{
				if (player_controlado.y > GameStates.MAXY - marginx)
				{
					minang = -PI;
					maxang = -PI / 2;
				}
				else if (player_controlado.y < marginx)
				{
					minang = PI / 2;
					maxang = -PI;
				}
				else
				{
					minang = PI / 2;
					maxang = -PI / 2;
				}
			}
			else if (player_controlado.y > GameStates.MAXY - marginx)
			{
				minang = -PI;
				maxang = 0;
			}
			else if (player_controlado.y < marginx)
			{
				minang = 0;
				maxang = -PI;
			}
			ang_origen = minang;
			minang = 0;
			maxang = convertirAng(maxang);

			// The sector edges act as pseudo-obstacles at distance mindist / 4, so open space near
			// the edges still scores lower.
			angulos.Add(new Angulo(this, minang, mindist / 4));

			foreach (Player player in GameStates.teams[1 - id_equipo].main_players)
			{
				if (!player.expulsado)
				{
					difx = player.x - player_controlado.x;
					dify = player.y - player_controlado.y;

					float dist = (float)Math.Sqrt(difx * difx + dify * dify);

					// Only rivals who are not sent off, are within mindist and lie inside the
					// sector are added.
					if (dist < mindist)
					{
						float una_ang = convertirAng((float)Math.Atan2(dify, difx));
						if (una_ang >= minang && una_ang <= maxang)
						{
							angulos.Add(new Angulo(this, una_ang, dist));
						}
					}
				}
			}
			angulos.Add(new Angulo(this, maxang, mindist / 4));

			// Sorting by relative angle makes neighbours in the list bound each gap.
			angulos.Sort(new AnguloComparator(this));

			a1 = 0;
			a2 = 0;

			float d1 = 0f;
			float d2 = 0f;
			float maxfactor = -1;

			// Desired direction in the same relative frame.
			float myang = convertirAng((float)Math.Atan2(ptoy, ptox));

			for (int i = 0; i < angulos.Count - 1; i++)
			{

				float anghalf = (angulos[i + 1].ang + angulos[i].ang) / 2;

				//dejar más overlap con myang entre más lejos estemos del centro pero que no supere el centro
				float diff_ang = Math.Abs(myang - anghalf);

				// Gap width, doubled when the gap's middle is at least PI/8 from the desired
				// direction.
				float angulo_contraio = angulos[i + 1].ang - angulos[i].ang;
				if (diff_ang >= PI / 8)
				{
					angulo_contraio *= 2;
				}

				// Adds (d_i + d_{i+1}) / (2 * mindist) * PI, so gaps bounded by distant rivals
				// score higher; the first gap sets maxfactor and later ones replace it only when
				// strictly higher.
				float distancia_real_ang = (angulos[i + 1].dist + angulos[i].dist) / (mindist * 2) * PI;


				angulo_contraio += distancia_real_ang;

				if (maxfactor == -1 || angulo_contraio > maxfactor)
				{
					maxfactor = angulo_contraio;

					a1 = angulos[i].ang;
					a2 = angulos[i + 1].ang;
					d1 = angulos[i].dist;
					d2 = angulos[i + 1].dist;

				}
			}

			float moduloparo = 50;

			//trialeando por donde iŕse
			a1 = transformarAng(a1, minang, maxang);
			a2 = transformarAng(a2, minang, maxang);

			// Weighted by each edge's distance, the heading leans toward the edge whose rival is
			// farther away, then is rotated back by ang_origen.
			float ang_elegido = (a1 * d1 + a2 * d2) / (d1 + d2) + ang_origen;

			// In the rival half this threshold is 0, so the stop branch can only be taken in the
			// own half.
			float umbral_ang = PI / 8 * dist_campo_propio / (GameStates.MAXY / 2);
			if (Math.Abs(a1 - a2) < umbral_ang)
			{
				control_dir = false;

				player_controlado.turnos_parado++;

				if (player_controlado.turnos_parado > 50)
				{
					pasarAtras(player_controlado);
				}
			}
			else
			{
				// A point 50 units along the heading is enough for setControlDir, and moving
				// resets turnos_parado.
				difx = player_controlado.x + moduloparo * (float)Math.Cos(ang_elegido);
				dify = player_controlado.y + moduloparo * (float)Math.Sin(ang_elegido);

				setControlDir(difx, dify, player_controlado);
				player_controlado.turnos_parado = 0;
			}
		}

		/// <summary>
		/// One angle–distance pair for avanzar's gap search.
		/// </summary>
		internal class Angulo
		{
			private readonly ControlAI2 outerInstance;

			public float ang;
			public float dist;

			public Angulo(ControlAI2 outerInstance, float a, float d)
			{
				this.outerInstance = outerInstance;
				ang = a;
				dist = d;
			}
		}

		internal class AnguloComparator : IComparer<Angulo>
		{
			private readonly ControlAI2 outerInstance;

			public AnguloComparator(ControlAI2 outerInstance)
			{
				this.outerInstance = outerInstance;
			}

			public virtual int Compare(Angulo arg0, Angulo arg1)
			{
				float ang = arg0.ang;
				float ang2 = arg1.ang;

				// The difference times 100 is truncated to int, so angles closer than 0.01 rad
				// compare as equal.
				return (int)((ang - ang2) * 100);
			}
		}
	}
}
