/*
 * Runs one side of a simulated football match: it positions the ten outfield players, picks the
 * player under control, applies that player's input and ball handling, and keeps the offside line
 * and match statistics. The constructor builds the players from TeamPreferences. updateTactic
 * loads the formation grid into posiciones2, and posicionarDefault turns it into start spots in
 * the static posiciones table. During play, updateState chooses player_controlado, updateInput
 * turns Control flags into movement, kicks and tackles, and updatePhysics claims and dribbles the
 * ball. posicionar sends every other player to a spot interpolated from the grid around a
 * reference point. Both Team instances share the static GameStates and posiciones. evitarOffside
 * reads the rival's last_def_y, so the rival's updateOffsideLine must have run first.
 */
using System;

namespace simulador
{
    public class Team
    {
    
        /// <summary>
        /// posiciones[numjugador] de cada jugador, posiciona a nuestros jugadores espejo, 
        /// es decir como vemos el campo, sin darle la vuelta
        /// </summary>
        public static int[][] posiciones = {new int[]{200, 1100, 2}, new int[]{400, 1100, 2}, new int[]{600, 1100, 2}, new int[]{800, 1100, 2},
		                              			  new int[]{250, 600, 3}, new int[]{500, 600, 3}, new int[]{750, 600, 3},
		                              			  new int[]{250, 200, 4}, new int[]{500, 200, 4}, new int[]{750, 200, 4}, };
        /// <summary>
        /// 0 or 1. It indexes GameStates.teams, and 1 - id_team is always the rival. Team 0 defends
        /// the high-y end and attacks toward y = 0. Team 1 is the mirror image.
        /// </summary>
        internal int id_team;
        internal int camiseta;
        internal int r1;
        internal int g1;
        internal int b1;
        internal int r2;
        internal int g2;
        internal int b2;
        public string name = string.Empty;
        public int id_tactica;
        public int id_formation;
        internal Formation formation;
        internal Tactic tactic;


        /// <summary>
        /// Three substitution slots of player ids, filled by updateAdvancedTactics.
        /// ha_habido_cambio is raised when any slot is written.
        /// </summary>
        public int[] id_player_out = new int[3];
        public int[] id_player_in = new int[3];
        /// <summary>
        /// Checked before queuing substitutions in updateAdvancedTactics but not decremented there.
        /// </summary>
        public int cambios_restantes = 3;
        /// <summary>
        /// Read by updateAdvancedTactics as this side's score when matching an advanced tactic's
        /// result condition.
        /// </summary>
        public int goals;
        public int goals_penalty;
        public int posesion;
        public int corners;
        public int penaltis;
        public int fueras_de_juego;
        public int amarillas;
        public int rojas;
        /// <summary>
        /// Width of one formation-grid cell. The grid has five columns (indices clamped to 0..4),
        /// so five cells of 200 cover 1000 units.
        /// </summary>
        private static readonly float TAMCASILLAX = 200;
        /// <summary>
        /// Height of one grid cell. The grid has seven rows (indices clamped to 0..6), so seven
        /// cells of 197.14285 cover about 1380 units.
        /// </summary>
        private static readonly float TAMCASILLAY = 197.14285f;
        /// <summary>
        /// Set by updateOffside from the rival's updateOffsideLine and passed to each player's
        /// updateOffside.
        /// </summary>
        public float min_y_rival; // línea de fuera de juego del rival
        public bool ha_habido_cambio = false;
        /// <summary>
        /// Written by updateOffsideLine: the y of this side's deepest outfield player. The rival
        /// reads it in evitarOffside.
        /// </summary>
        public float last_def_y; // esta línea es el último defensa
        public float limitador_tiro_equipo;

        public Player[] main_players;
        public Player[] suplentes;
        public Keeper keeper;
        public Control control;
        /// <summary>
        /// Chosen by updateState. updateInput and updatePhysics dereference it without a null
        /// check, so updateState has to run before them.
        /// </summary>
        public Player player_controlado;
        /// <summary>
        /// Shared generator from RandomNumber; used for the tackle-steal rolls in updatePhysics.
        /// </summary>
        internal System.Random r;
        internal MatchData md;
        public TeamPreferences tprefs;
        /// <summary>
        /// Indexed by role codes 2..4 (DEF, MED, DEL). Each entry is the tactic's target y for that
        /// line minus the line's average start y, as computed in updateTactic.
        /// </summary>
        internal float[] difs_lineas = new float[5];
        /// <summary>
        /// Formation lookup grid indexed [row 0..6][column 0..4][player 0..9][0 = x, 1 = y]. The
        /// values are in grid units, later scaled by 71 for x and 92 for y.
        /// </summary>
        private int[][][][] posiciones2;

        public Team(string n, int id, TeamPreferences prefs, MatchData mdata)
        {
            r = RandomNumber.Random;
            name = n;
            id_team = id;
            md = mdata;
            tprefs = prefs;
            // Must run before the player loop: it sets formation and fills posiciones, which the
            // loop reads for start spots and roles.
            updateTactic(prefs.tactica, prefs.formation);
            main_players = new Player[10];
            camiseta = prefs.camiseta;
            for (int i = 0; i < 10; i++)
            {

                int x = posiciones[i][0];
                int y = posiciones[i][1];

                // formation.positions is read at i + 1 because slot 0 belongs to the keeper, which
                // is built separately from prefs.main_players[0].
                main_players[i] = new Player(x, y, md.demarcaciones[formation.positions[i + 1]], id_team, prefs.main_players[i + 1], md.bandas[formation.positions[i + 1]]);
                main_players[i].minutos = 90;
                main_players[i].titular = 1;
            }
            suplentes = new Player[prefs.substitutes.Length];
            for (int i = 0; i < prefs.substitutes.Length; i++)
            {

                // Substitutes start at x = 10000, well beyond the grid, and borrow the role of
                // outfield slot i + 1 until they come on.
                suplentes[i] = new Player(10000, 700, md.demarcaciones[formation.positions[i + 1]], id_team, prefs.substitutes[i], 0);
                suplentes[i].titular = 0;
            }

            keeper = new Keeper(id_team, prefs.main_players[0]);
            keeper.titular = 1;
            keeper.prefs.playing_pos = 1;
            keeper.minutos = 90;

            // Every team starts under ControlAI2. updateInput reads its control_dir, control_s and
            // direction fields on every call.
            control = new ControlAI2(id_team);

            // Both need main_players and formation, so they come after the loops.
            updateAverages();
            updateStartPosition();

        }

        /// <summary>
        /// Maps a pitch x to a grid column counted from the SIZEX edge, clamped to 0..4. For
        /// example, x = SIZEX gives floor(200/200) - 1 = 0, and x = SIZEX - 200 gives
        /// floor(400/200) - 1 = 1.
        /// </summary>
        private int invPuntoX(float x)
        {

            int px = (int)Math.Floor((GameStates.SIZEX + TAMCASILLAX - x) / TAMCASILLAX) - 1;
            if (px < 0) px = 0; if (px > 4) px = 4;

            return px;
        }

        /// <summary>
        /// Same mapping for y: rows are counted from the SIZEY edge and clamped to 0..6, so y =
        /// SIZEY gives row 0.
        /// </summary>
        private int invPuntoY(float y)
        {
            int py = (int)Math.Floor((GameStates.SIZEY + TAMCASILLAY - y) / TAMCASILLAY) - 1;
            if (py < 0) py = 0; if (py > 6) py = 6;
            return py;
        }

        /// <summary>
        /// Reverse of invPuntoX: turns a column index into the x of that cell's centre, measured
        /// back from SIZEX. Column 0 gives SIZEX - 100.
        /// </summary>
        private float puntox(float x)
        {
            return (float)(GameStates.SIZEX - (Math.Floor(x * TAMCASILLAX) + Math.Floor(TAMCASILLAX / 2)));
        }

        /// <summary>
        /// Reverse of invPuntoY. Floor(TAMCASILLAY / 2) is 98, so row 0 gives SIZEY - 98.
        /// </summary>
        private float puntoy(float y)
        {
            return (float)(GameStates.SIZEY - (Math.Floor(y * TAMCASILLAY) + Math.Floor(TAMCASILLAY / 2)));
        }


        /// <summary>
        /// Places every outfield player straight onto their spots for a set piece around (x, y). If
        /// the keeper holds the ball, its ha_chutado counter is set to 10, the same value
        /// updateInput sets after a kick.
        /// </summary>
        public virtual void posicionarFalta(float x, float y)
        {

            posicionar(x, y, true);
            if (keeper.hasBall(GameStates.ball))
            {
                keeper.ha_chutado = 10;
                if (keeper.hasBall(GameStates.ball))
                {
                }
            }
        }



        // si mover_directo es false, se ejecuta el player.setDestination para el Ai, si no lo cambiamos de posición solo con player.x y player.y
        public virtual void posicionar(float xorig, float yorig, bool mover_directo)
        {
            float x, y;


            // Marking is reassigned from scratch on each call. A rival flagged here can be claimed
            // by only one of our players further down.
            foreach (Player p in GameStates.teams[1 - id_team].main_players)
            {
                p.marcado = false;
            }
            Tactic tact = tprefs.tactics[id_tactica];

            BallGameObject ball = GameStates.ball;

            // The keeper is reset only on direct placement. In a penalty shootout that is the only
            // effect, because the method returns next.
            if (mover_directo)
            {
                keeper.resetPosition();
            }

            if (GameStates.tanda_penaltis)
            {
                return;
            }

            for (int i = 0; i < 10; i++)
            {
                Player p = main_players[i];

                if (p.expulsado)
                {
                    continue;
                }

                // The controlled player is steered by input in updateInput, so only a direct
                // placement moves them here.
                if (p.Equals(player_controlado) && !mover_directo)
                {
                    continue;
                }


                float inc = 0;
                float of = control.offensiveness;

                if (of < 0)
                {
                    of = 0;
                }

                // Maps offensiveness 0..99 (negatives clamped to 0) onto 20..0: 0 gives 20, 99
                // gives 0. Higher offensiveness therefore subtracts less from each line's shift.
                of = ((99 - of) / 99) * 20;


                x = xorig;
                y = yorig;

                if (mover_directo)
                {
                    of = 0;
                }
                else
                {
                    // inc shifts the reference point for this player's line: the tactic's line
                    // value minus a base of 15, 50 or 85, minus of, times 11.04. For example,
                    // pos_def 40 with offensiveness 99 gives (40 - 15 - 0) * 11.04 = 276, so team
                    // 0 looks up the grid 276 units lower in y.
                    if (p._rol == DemarcacionType.DEF)
                    { // distancia a portería propia
                        inc = tact.pos_def;
                        inc = inc - 15;
                        inc = inc - of;
                    }
                    else if (p._rol == DemarcacionType.MED)
                    {
                        inc = tact.pos_med;
                        inc = inc - 50;
                        inc = inc - of;
                    }
                    else if (p._rol == DemarcacionType.DEL)
                    {
                        inc = tact.pos_del;
                        inc = inc - 85;
                        inc = inc - of;
                    }

                    inc = inc * 11.04f;

                    if (id_team == 0)
                    {
                        y = y - inc;
                    }
                    else
                    {
                        y = y + inc;
                    }
                }

                // The grid is stored from one side's view, so team 1 mirrors the reference point
                // before the lookup.
                if (id_team == 1)
                {
                    x = GameStates.SIZEX - x;
                    y = GameStates.SIZEY - y;
                }

                int[] px = new int[2];
                int[] py = new int[2];

                // px[0] and px[1] are the floor and ceiling columns around the point, and pxr is
                // the exact fractional column. For example, x = 450 gives (450 + 100) / 200 =
                // 2.75, so px[0] = 1, px[1] = 2 and pxr = 1.75.
                px[0] = (int)Math.Floor((x + TAMCASILLAX / 2) / TAMCASILLAX) - 1;
                // Rows count down from 7, so the ceiling gives the smaller row index. For example,
                // y = 600 gives 698.57 / 197.14 = 3.54, so py[0] = 4, py[1] = 3 and pyr = 3.46.
                py[0] = 7 - (int)Math.Floor((y + TAMCASILLAY / 2) / TAMCASILLAY);
                if (px[0] > 4) px[0] = 4; if (px[0] < 0) px[0] = 0;
                if (py[0] > 6) py[0] = 6; if (py[0] < 0) py[0] = 0;
                px[1] = (int)Math.Ceiling((x + TAMCASILLAX / 2) / TAMCASILLAX) - 1;
                py[1] = 7 - (int)Math.Ceiling((y + TAMCASILLAY / 2) / TAMCASILLAY);
                if (px[1] > 4) px[1] = 4; if (px[1] < 0) px[1] = 0;
                if (py[1] > 6) py[1] = 6; if (py[1] < 0) py[1] = 0;
                float pxr = ((x + TAMCASILLAX / 2) / TAMCASILLAX) - 1;
                float pyr = 7 - ((y + TAMCASILLAY / 2) / TAMCASILLAY);
                if (pxr > 4) pxr = 4; if (pxr < 0) pxr = 0;
                if (pyr > 6) pyr = 6; if (pyr < 0) pyr = 0;
                float pdif_x, pdif_y;
                // pdif_x is the weight toward px[1]: 0.75 in the x = 450 example. It is 0 when the
                // point lies exactly on a cell boundary, because then floor and ceiling coincide.
                if (px[1] == px[0])
                    pdif_x = 0;
                else
                    pdif_x = ((pxr - px[0]) / (px[1] - px[0]));


                // Because py[1] is below py[0], the division by -1 turns the weight positive: 0.54
                // in the y = 600 example.
                if (py[1] == py[0])
                    pdif_y = 0;
                else
                    pdif_y = ((pyr - py[0]) / (py[1] - py[0]));




                // si no es directo, comprobamos si hemos de ir hacia el balón en tiro
                if (!mover_directo && GameStates.player_has_ball == null)
                {
                    // Direction of the ball's path from its position to its destination.
                    float ball_vx = ball.destination_x - ball.x;
                    float ball_vy = ball.destination_y - ball.y;

                    // (ball_vx, -ball_vy) has slope -vx/vy, the negative reciprocal of the path's
                    // slope. The line through the player with this slope meets the path at the
                    // foot of the perpendicular from the player.
                    float ball_recta_vy = -ball_vy;
                    float ball_recta_vx = ball_vx;

                    float ball_recta_px = ball.vx;
                    float ball_recta_py = ball.vy;

                    float cx = 0, cy = 0;
                    bool calc_securizado = false;

                    // Both components zero means the ball has no direction, so no interception
                    // point is computed.
                    if (ball_recta_vy == 0 && ball_vx == 0) {

                    } else if (ball_vx == 0) {
                        // no se puede calcular el vector
                        cx = ball.x;
                        // Vertical path: the perpendicular slope is 0, so the foot is (ball.x,
                        // p.y).
                        cy = ((ball_recta_vx / ball_recta_vy) * (cx - p.x)) + p.y;

                        calc_securizado = true;
                    } else if (ball_recta_vy == 0) {
                                            // no se puede calcular el vector

                        cx = p.x;
                        // Horizontal path: the foot is (p.x, ball.y).
                        cy = ((ball_vy / ball_vx) * (cx - ball.x)) + ball.y;

                        calc_securizado = true;
                    } else {
                        if (ball_recta_vx / ball_recta_vy != ball_vy / ball_vx) {
                            // General case: intersection of the path with the perpendicular
                            // through the player. The slopes are compared first so the denominator
                            // cannot be zero.
                            cx = ((ball_vy / ball_vx) * ball.x - ball.y - (ball_recta_vx / ball_recta_vy) * p.x + p.y) / ((ball_vy / ball_vx) - (ball_recta_vx/ball_recta_vy));
                            cy = ((ball_recta_vx / ball_recta_vy) * (cx - p.x)) + p.y;

                            calc_securizado = true;
                        }
                    }

                    // The point is only used if its y lies between the ball and its destination,
                    // so the ball still has to reach it.
                    if (calc_securizado && Maths.between(cy,ball.y,ball.destination_y)) {

                        float d1 = Maths.module(p.x, p.y, cx, cy); // posición_jugador hasta el punto intersección
                        float d2 = d1 / 4; // distancia que recorrería el balón hasta el punto de intersección
                        // The ball is extrapolated d1 / 4 velocity steps ahead. For example, d1 =
                        // 80 and velocity (2, -3) put it 40 units right and 60 units up. If it
                        // lands within 40 of the interception point, the player runs there instead
                        // of to their formation spot.
                        float ball_px = ball.x + (ball_recta_px*d2); 
                        float ball_py = ball.y + (ball_recta_py*d2);
                        float d3 = Maths.module(ball_px, ball_py, cx, cy);
                        if (d3 < 40) {
                            p.setDestination(cx, cy);
                            continue;
                        }


                    }
                }

                // The four grid corners around the point: (row py0, column px0), (py1, px0), (py0,
                // px1) and (py1, px1).
                float xini1 = posiciones2[py[0]][px[0]][i][0];
                float yini1 = posiciones2[py[0]][px[0]][i][1];


                float xini2 = posiciones2[py[1]][px[0]][i][0];
                float yini2 = posiciones2[py[1]][px[0]][i][1];

                float xini3 = posiciones2[py[0]][px[1]][i][0];
                float yini3 = posiciones2[py[0]][px[1]][i][1];

                float xini4 = posiciones2[py[1]][px[1]][i][0];
                float yini4 = posiciones2[py[1]][px[1]][i][1];

                // Despite the x in their names, these interpolate the y values along the row
                // weight first, then across the column weight, giving the bilinear y in py1.
                float xmedini12 = ((yini2 - yini1) * pdif_y) + yini1;
                float xmedini34 = ((yini4 - yini3) * pdif_y) + yini3;

                float py1 = ((xmedini34 - xmedini12) * pdif_x) + xmedini12;


                // The same bilinear blend for x: along the column weight first, then the row
                // weight.
                float xmedini13 = ((xini3 - xini1) * pdif_x) + xini1;
                float xmedini24 = ((xini4 - xini2) * pdif_x) + xini2;

                float px1 = ((xmedini24 - xmedini13) * pdif_y) + xmedini13;


                // Grid units are scaled by 71 for x and 92 for y. After the team flip below, team
                // 0 gets (round(71 * px1), SIZEY - round(92 * py1)) and team 1 the point mirrored
                // through the pitch centre.
                float pqi = GameStates.SIZEX - (float)Math.Round((71 * px1));
                float pqj = GameStates.SIZEY - (float)Math.Round((92 * py1));

                if (id_team == 1)
                {
                    pqj = GameStates.SIZEY - pqj;
                }
                else
                {
                    pqi = GameStates.SIZEX - pqi;
                }


                if (tact.defensa > 0)
                {
                    // Marking only happens when the rival holds the ball or nobody does.
                    if ((GameStates.player_has_ball != null && GameStates.player_has_ball._equipo != id_team) || GameStates.player_has_ball == null)
                    {

                        // si nadie nos ha marcado, nos marcamos
                        float real_dist = 0;
                        float dist = 0;
                        Player playermarcado = null;
                        // Picks the closest rival by getManhatanDistanceStart, skipping rivals who
                        // are expelled, already marked or under control. Ties keep the first rival
                        // found.
                        foreach (Player play in GameStates.teams[1 - id_team].main_players)
                        {
                            if (play.expulsado || play.marcado || play.controled) continue;

                            float realdistancia = play.getManhatanDistanceStart(p);

                            if (playermarcado == null || realdistancia < real_dist)
                            {
                                playermarcado = play;
                                real_dist = realdistancia;
                                dist = Maths.module(pqi, pqj, play.x, play.y);
                            }
                        }

                        // The mark is taken only when the rival is within MAXY / 8 of our
                        // formation target and within MAXY / 6 by the start distance.
                        if (playermarcado != null && dist < GameStates.MAXY / 8 && real_dist < GameStates.MAXY / 6)
                        {
                            playermarcado.marcado = true;

                            // The marking spot lies on the line from the rival toward our player,
                            // one tenth of the rival's distance to our goal line away. A rival 300
                            // units from that line is marked from 30 units.
                            float puntero_defensa = 0;
                            if (id_team == 0)
                            {
                                puntero_defensa = (GameStates.MAXY - playermarcado.y) / 10;
                            }
                            else
                            {
                                puntero_defensa = (playermarcado.y / 10);
                            }
                            float angle = (float)Math.Atan2(p.y - playermarcado.y, p.x - playermarcado.x);

                            float v_x2 = playermarcado.x + puntero_defensa * (float)Math.Cos(angle);
                            float v_y2 = playermarcado.y + puntero_defensa * (float)Math.Sin(angle);

                            if (p.x < 0) p.x = 0; if (p.x >= GameStates.MAXX) p.x = GameStates.MAXX;
                            if (p.y < 0) p.y = 0; if (p.y >= GameStates.MAXY) p.y = GameStates.MAXY;

                            // tact.defensa is a percentage blend between the formation target and
                            // the marking spot. For example, defensa 60 gives 0.4 * target + 0.6 *
                            // marking spot.
                            pqi = ((100 - tact.defensa) * pqi + tact.defensa * v_x2) / 100;
                            pqj = ((100 - tact.defensa) * pqj + tact.defensa * v_y2) / 100;

                        }
                    }



                }


                // si nosotros estamos posicionando ofensiva o defensivamente, nos desplazamos a los laterales
                if (GameStates.player_has_ball != null && GameStates.player_has_ball._equipo == id_team)
                {
                    
                    // With our ball in the attacking third, forwards are sent to 10% of MAXY from
                    // the rival's end and midfielders to 20%. Only y changes.
                    if ((id_team == 0 && GameStates.player_has_ball.y < (GameStates.MAXY) / 3) || (id_team == 1 && GameStates.player_has_ball.y > 2*(GameStates.MAXY) / 3))
                    {
                        if (p._rol == DemarcacionType.DEL)
                        {
                            pqj = (id_team == 0) ? GameStates.MAXY*0.1f : GameStates.MAXY*0.9f;
                        } else if (p._rol == DemarcacionType.MED)
                        {
                            pqj = (id_team == 0) ? GameStates.MAXY*0.2f : GameStates.MAXY*0.8f;
                        }
                    }
                }


                // Runs after every other adjustment, so the offside pull-back has the final say on
                // y.
                pqj = evitarOffside(p, pqj);



                // On direct placement the player is teleported and stopped. The target is kept 20
                // units from the edges, or 50 from the y edges when x is within 372..626.
                if (mover_directo)
                {
                    if (pqi < 20) pqi = 20;
                    if (pqi > GameStates.MAXX - 20) pqi = GameStates.MAXX - 20;

                    float ymin = 20;
                    if (pqi >= 372 && pqi <= 626) ymin = 50;

                    if (pqj < ymin) pqj = ymin;
                    if (pqj > GameStates.MAXY - ymin) pqj = GameStates.MAXY - ymin;


                    p.x = pqi;
                    p.y = pqj;
                    p.Action = Player.STOPPED;
                }
                else if (Math.Abs(p._xdest - pqi) > 15 || Math.Abs(p._ydest - pqj) > 15)
                {
                    if (pqi < 20) pqi = 20;
                    if (pqi > GameStates.MAXX - 20) pqi = GameStates.MAXX - 20;

                    if (pqj < 20) pqj = 20;
                    if (pqj > GameStates.MAXY - 20) pqj = GameStates.MAXY - 20;


                    p.setDestination(pqi, pqj);
                }


            }
        }

        /// <summary>
        /// Computes start spots from the single grid cell under the fixed point (500, 690), with no
        /// interpolation, and writes them, with a derived role, into the static posiciones.
        /// </summary>
        public virtual void posicionarDefault()
        {
            float pcx = (500);
            float pcy = (690);

            int py = invPuntoY(pcy);
            int px = invPuntoX(pcx);
            // obtenemos las posiciones para el punto
            for (int i = 0; i < 10; i++)
            {
                float xini1 = posiciones2[py][px][i][0];
                float yini1 = posiciones2[py][px][i][1];
                float pqi = GameStates.SIZEX - (float)Math.Round((71 * xini1));
                float pqj = GameStates.SIZEY - (float)Math.Round((92 * yini1));
                // aprovechamos para deducir la posición
                if (pqj < 460)
                {
                    posiciones[i][2] = DemarcacionType.DEL;
                } else if (pqj < 920)
                {
                    posiciones[i][2] = DemarcacionType.MED;
                } else
                {
                    posiciones[i][2] = DemarcacionType.DEF;
                }

                if (id_team == 1)
                {
                    pqj = GameStates.SIZEY - pqj;
                }
                else
                {
                    pqi = GameStates.SIZEX - pqi;
                }
                posiciones[i][0] = (int)pqi;
                posiciones[i][1] = (int)pqj;
            }
        }

        /// <summary>
        /// Turns the Control flags into movement and kicks. It returns game_state, which a kick at
        /// penalty start changes to GAME_STATE_PLAY.
        /// </summary>
        public virtual int updateInput(BallGameObject ball, int game_state, int game_state_last, int eq_tiro, long turno)
        {

            // gestión del input del juego
            if (control.control_dir)
            {
                //actualizamos la posición x,y del jugador


                if (game_state == GameStates.GAME_STATE_PENAL_START)
                {
                    // At penalty start the taker is placed 8 units behind the ball, opposite the
                    // aimed direction, instead of moving.
                    if (player_controlado._action != Player.WAIT_BAND && id_team == eq_tiro && player_controlado.hasBall(ball))
                    {
                        player_controlado.x = ball.x - 8 * control.control_dirx;
                        player_controlado.y = ball.y - 8 * control.control_diry;
                    }
                }
                else if (!GameStates.tanda_penaltis)
                {

                    // Otherwise the player is sent 100 units along the input direction. In a
                    // penalty shootout the player does not move.
                    player_controlado.setDestination(player_controlado.x + control.control_dirx * 100, player_controlado.y + control.control_diry * 100);
                }
            }
            else if (game_state == GameStates.GAME_STATE_PENAL_START)
            {
                if (player_controlado._action != Player.WAIT_BAND)
                {
                    if (id_team == eq_tiro && player_controlado.hasBall(ball))
                    {
                        player_controlado.x = ball.x;
                        // With no direction, a taker is placed 8 units behind the ball: team 0 at
                        // higher y, because it attacks toward y = 0.
                        player_controlado.y = ball.y + ((id_team == 0) ? 8 : -8);
                    }
                    player_controlado.Action = Player.STOPPED;
                }
            }
            else
            {
                player_controlado.Action = Player.STOPPED;
            }



            // control_s is a kick request. It is consumed once and cleared at the end of this
            // block.
            if (control.control_s)
            {
                if (player_controlado.hasBall(GameStates.ball))
                {
                    GameStates.YBallPositionWhenKicked = GameStates.ball.y;
                    GameStates.LastTeamTouch = player_controlado;

                    GameStates.getCurrentStateOutGame(player_controlado);

                    // ha_chutado = 10 keeps this player out of updateState's selection and out of
                    // updatePhysics' ball claiming until it counts back to 0.
                    player_controlado.ha_chutado = 10;
                    player_controlado.hasBall(GameStates.ball);

                    if (player_controlado._action == Player.WAIT_BAND)
                    {
                        player_controlado.Action = Player.BAND;
                    }
                    else if (player_controlado.instanceType == Player.INSTANCE_KEEPER)
                    {
                        keeper.ha_chutado = 10;
                        keeper.hasBall(GameStates.ball);
                        ((Keeper)player_controlado).accion = 5;
                        ((Keeper)player_controlado)._num = 0;
                    }
                    else
                    {
                        player_controlado.Action = Player.SHOOTING;
                    }

                    // Possession is cleared before chutar, so the ball is free once it leaves the
                    // foot.
                    GameStates.player_has_ball = null;
                    ball.chutar(control.control_s_force, control.control_s_x, control.control_s_y, control.control_dirx, control.control_diry, player_controlado);
                    if (ball.va_a_gol)
                    {
                        // Counted as a shot on target only when va_a_gol is set and the ball moves
                        // toward the rival goal: vy > 0 for team 1, vy < 0 for team 0. tiros_total
                        // is then raised to at least tiros_ok.
                        if ((ball.vy > 0 && player_controlado._equipo == 1) || (ball.vy < 0 && player_controlado._equipo == 0))
                        {
                            player_controlado.tiros_ok++;
                            if (player_controlado.tiros_ok > player_controlado.tiros_total)
                            {
                                player_controlado.tiros_total = player_controlado.tiros_ok;
                            }
                        }
                    }

                    if (game_state == GameStates.GAME_STATE_PENAL_START)
                    {
                        game_state = GameStates.GAME_STATE_PLAY;
                    }

                    ball.waiting_to_shoot = false;
                }
                else
                {
                    if (game_state == GameStates.GAME_STATE_PLAY)
                    {
                        // Without the ball, a request during play becomes a header jump if the
                        // ball is above z = 20. Otherwise a tackle at control_s_force follows when
                        // Maths.random() * 100 is below 20.
                        if (ball.z > 20)
                        { // mayor de 20 y es cabeza
                            player_controlado.Action = Player.JUMPING;
                        }
                        else
                        { // de vez en cuando intentamos una entrada
                            int prob = (int)(100 * Maths.random());
                            if (prob < 20)
                            {
                                player_controlado.tackle_force = control.control_s_force;
                                player_controlado.Action = Player.TACKLE;
                            }
                        }
                    }
                }

                control.control_s = false;
                control.control_s_x = 0;
                control.control_s_y = 0;
            }
            // For team 0, any change control.update makes to GameStates.ultima_accion is undone.
            // For team 1 the change stays.
            string lastaccion = GameStates.ultima_accion;
            control.update(player_controlado, game_state, game_state_last, turno);

            if (id_team == 0)
            {
                GameStates.ultima_accion = lastaccion;
            }

            return game_state;
        }

        /// <summary>
        /// Keeps the current controlled player while they hold the ball. Otherwise control goes to
        /// the keeper when it holds the ball or a kick is pending, else to the best-scoring
        /// outfield player.
        /// </summary>
        public virtual void updateState(BallGameObject ball)
        {

            // buscamos el jugador más cercano para controlarlo
            float d = 100000;

            float middlefield = GameStates.MAXX / 2;

            if (player_controlado == null || !player_controlado.hasBall(GameStates.ball))
            {
                if (keeper.hasBall(GameStates.ball) || ball.waiting_to_shoot)
                {
                    if (player_controlado != null)
                    {
                        player_controlado.controled = false;
                    }
                    player_controlado = keeper;
                    player_controlado.controled = true;
                }
                else
                {



                    // Score is the Manhattan distance from the player's destination to the ball.
                    // Players still in kick cooldown (ha_chutado > 0) and expelled players are
                    // skipped. If all are skipped, the previous controlled player stays.
                    for (int i = 0; i < main_players.Length; i++)
                    {
                        if (!main_players[i].expulsado)
                        {
                            if (main_players[i].ha_chutado > 0) continue; 
                            float dp = main_players[i].getManhatanDistanceDestination(ball);

                            // penalizamos si el contrario controla el balón
                            if (
                                GameStates.teams[1 - main_players[i]._equipo].player_controlado != null
                                && GameStates.teams[1 - main_players[i]._equipo].player_controlado.hasBall(GameStates.ball)
                                )
                            {
                                // When the rival's controlled player holds the ball, players on
                                // the attacking side of the ball get 4 times their y gap to that
                                // holder added to their score.
                                if (main_players[i]._equipo == 0 && main_players[i].y < GameStates.ball.y || main_players[i]._equipo == 1 && main_players[i].y > GameStates.ball.y)
                                {
                                    dp = dp + Math.Abs(main_players[i].y - GameStates.teams[1 - main_players[i]._equipo].player_controlado.y)*4;
                                }



                                // With the ball in this team's attacking third, players further
                                // from midfield than the ball, on the ball's side, get 4 times
                                // their x offset from the centre added. A player 300 units
                                // off-centre gets 1200 more.
                                if ((main_players[i]._equipo == 0 && GameStates.ball.y < GameStates.MAXY / 3) || (main_players[i]._equipo == 1 && GameStates.ball.y > 2*(GameStates.MAXY) / 3))
                                {
                                    if ((GameStates.ball.x > middlefield && main_players[i].x > GameStates.ball.x) || (GameStates.ball.x < middlefield && main_players[i].x < GameStates.ball.x))
                                    {
                                        dp = dp + Math.Abs(main_players[i].x - middlefield)*4;
                                    }
                                }


                            }

                            // Strictly smaller wins, so ties keep the earlier index. A score of
                            // 100000 or more is never chosen.
                            if (dp < d)
                            {
                                if (player_controlado != null)
                                {
                                    player_controlado.controled = false;
                                }
                                player_controlado = main_players[i];
                                player_controlado.controled = true;
                                d = dp;

                            }
                        }
                    }
                }







            }
        }

        /// <summary>
        /// Counts down the kick cooldown, then lets the controlled player claim the ball and
        /// dribble it. It does nothing else while the cooldown is above 0.
        /// </summary>
        public virtual void updatePhysics(BallGameObject ball, int game_state, int game_state_next_team)
        {
            // aplicamos física a los player slaves

            player_controlado.ha_chutado--;

            if (player_controlado.ha_chutado < 0) player_controlado.ha_chutado = 0;

            if (player_controlado.ha_chutado == 0)
            {
                if (player_controlado.hasBall(ball))
                {
                    if (game_state == GameStates.GAME_STATE_PLAY)
                    {
                        // A player in the lost-ball cooldown (ha_perdido_balon non-zero) cannot
                        // reclaim during play.
                        if (player_controlado.ha_perdido_balon == 0)
                        {
                            if (GameStates.player_has_ball != null)
                            {
                                // The steal succeeds when one roll is within our robo and another
                                // is at least the holder's regate. Possession is assigned below in
                                // either case. The roll only decides whether the holder is charged
                                // with a loss (cooldown 100, perdidas) and we get a recovery.
                                if (GameStates.player_has_ball != player_controlado
                                    && r.NextDouble() * 100 <= player_controlado.prefs.robo
                                    && r.NextDouble() * 100 >= GameStates.player_has_ball.prefs.regate)
                                {

                                    GameStates.player_has_ball.has_ball = false;
                                    GameStates.player_has_ball.ha_perdido_balon = 100;
                                    GameStates.player_has_ball.perdidas++;

                                    player_controlado.recuperaciones++;
                                }

                                GameStates.playerTouchedBall(player_controlado);
                                player_controlado.has_ball = true;
                                GameStates.LastTeamTouch = player_controlado;
                                GameStates.player_has_ball = player_controlado;
                            }
                            else
                            {
                                GameStates.playerTouchedBall(player_controlado);
                                    player_controlado.has_ball = true;
                                    GameStates.LastTeamTouch = player_controlado;
                                    GameStates.player_has_ball = player_controlado;

                            }

                        }

                    }
                    else if (game_state_next_team == id_team)
                    {
                        GameStates.playerTouchedBall(player_controlado);
                        player_controlado.has_ball = true;
                        GameStates.LastTeamTouch = player_controlado;
                        GameStates.player_has_ball = player_controlado;
                    }
                }

                // conducción del balón si el estado de juego es play
                if (player_controlado.hasBall(ball) && game_state == GameStates.GAME_STATE_PLAY && !keeper.hasBall(ball))
                {
                    // Ball within 50 units: it takes the player's velocity divided by 1.7 and is
                    // placed 10 units ahead along that direction. For example, player velocity (3,
                    // 4) gives ball velocity (1.76, 2.35), magnitude 2.94, so the ball sits at the
                    // player plus (6, 8).
                    float module = Maths.module(ball.x, ball.y, player_controlado.x, player_controlado.y);
                    // aumentamos a 50 la distancia para poder amortiguar los botes extraños del balón
                    if (module < 50)
                    { // está en su línea de acción
                        GameStates.LastTeamTouch = player_controlado;
                        ball.vx = (player_controlado.vx / (1.7f));
                        ball.vy = (player_controlado.vy / (1.7f));
                        ball.vz = 0;

                        float m = Maths.module(ball.vx, ball.vy);
                        if (m > 0)
                        {
                            ball.x = player_controlado.x + ball.vx * 10 / m; // situamos a 10 unidades en la línea de movimiento
                            ball.y = player_controlado.y + ball.vy * 10 / m;
                            ball.z = 0;
                        } else { 
                            ball.x = player_controlado.x;
                            // A standing player keeps the ball 10 units toward the goal they
                            // attack.
                            ball.y = player_controlado.y + ((player_controlado._equipo == 0) ? -10 : 10); // si no se mueve le ponemos el balón delante suyo
                            ball.z = 0;
                        }

                    }
                    else
                    { // no está en la línea, o lo calculamos por la línea de movimiento, o decimos que no toca, lo segundo me parece más lógico
                        player_controlado.has_ball = false;
                    }

                }

                // While the keeper holds the ball in play, it gets the ball object handed in every
                // call.
                if (keeper.hasBall(ball) && game_state == GameStates.GAME_STATE_PLAY)
                {
                    keeper.BallPosition = ball;
                }
            }
        }

        /// <summary>
        /// Closest non-expelled player by Manhattan distance, ties to the lower index. Returns null
        /// when every player is expelled.
        /// </summary>
        public virtual Player getNearestPlayerBall(BallGameObject ball)
        {
            float d = 1000000;
            Player resp = null;
            for (int i = 0; i < main_players.Length; i++)
            {
                if (!main_players[i].expulsado)
                {
                    float module = main_players[i].getManhatanDistance(ball);

                    if (module < d)
                    {
                        d = module;
                        resp = main_players[i];
                    }
                }
            }
            return resp;
        }


        /// <summary>
        /// Same search with the given player excluded by Equals.
        /// </summary>
        public virtual Player get2ndNearestPlayerBall(BallGameObject ball, Player first)
        {
            float d = 1000000;
            Player resp = null;
            for (int i = 0; i < main_players.Length; i++)
            {
                if (!main_players[i].expulsado && !main_players[i].Equals(first))
                {
                    float module = main_players[i].getManhatanDistance(ball);

                    if (module < d)
                    {
                        d = module;
                        resp = main_players[i];
                    }
                }
            }
            return resp;
        }


        /// <summary>
        /// The last non-expelled player with the faltas flag wins, because the loop keeps
        /// overwriting. Null when none is flagged.
        /// </summary>
        public virtual Player LanzadorDeFaltas
        {
            get
            {
                Player lanzador = null;
                foreach (Player p in main_players)
                {
                    if (!p.expulsado && p.prefs.faltas)
                    {
                        lanzador = p;
                    }
                }

                return lanzador;
            }
        }

        /// <summary>
        /// The last flagged non-expelled player wins. If none is flagged, the highest tiro is
        /// chosen, ties to the earlier player, so the result is null only when all are expelled.
        /// </summary>
        public virtual Player LanzadorDePenaltis
        {
            get
            {

                // buscamos el lanzador de penaltis
                Player lanzador = null;
                foreach (Player p in main_players)
                {
                    if (!p.expulsado && p.prefs.penaltis)
                    {
                        lanzador = p;
                    }
                }

                // si no hay ninguno asignado, elegimos el de mejor tiro
                if (lanzador == null)
                {
                    float mejor_tiro = -1;
                    foreach (Player p in main_players)
                    {
                        if (!p.expulsado && p.prefs.tiro > mejor_tiro)
                        {
                            lanzador = p;
                            mejor_tiro = p.prefs.tiro;
                        }
                    }
                }

                return lanzador;
            }
        }

        /// <summary>
        /// Rotates the penalty duty one slot down. Every flag is cleared and the slot before the
        /// last flagged one is chosen, wrapping from 0 to 9 and skipping expelled players downward.
        /// For example, a flag on 3 moves to 2, or to 1 if 2 is expelled. With no flag, slot 9 is
        /// tried first.
        /// </summary>
        public virtual Player setLanzadorDePenaltis()
        {
            int sig = 9;
            for (int i = 0; i < 10; i++)
            {
                if (main_players[i].prefs.penaltis)
                {
                    sig = i - 1;
                    main_players[i].prefs.penaltis = false;
                }
            }
            if (sig < 0)
            {
                sig = 9;
            }
            while (main_players[sig].expulsado)
            {
                sig--;
                if (sig < 0)
                {
                    sig = 9;
                }
            }
            main_players[sig % 10].prefs.penaltis = true;
            return main_players[sig % 10];
        }

        /// <summary>
        /// Reading the property also sets GameStates.LastTeamTouch to the taker, which is null when
        /// nobody has the corners flag.
        /// </summary>
        public virtual Player LanzadorDeCorners
        {
            get
            {
                // buscamos el lanzador de corners
                Player lanzador = null;
                foreach (Player p in main_players)
                {
                    if (!p.expulsado && p.prefs.corners)
                    {
                        lanzador = p;
                    }
                }
                GameStates.LastTeamTouch = lanzador;


                return lanzador;
            }
        }


        /// <summary>
        /// Picks num_players players, each time the non-expelled one furthest in y from this side's
        /// own goal line (MAXY for team 0, 0 for team 1). The array is filled from the last index
        /// down.
        /// </summary>
        public virtual Player[] getPlayerAlejados(int num_players)
        {
            Player[] alejados = new Player[num_players];

            float maxy = GameStates.MAXY;

            if (id_team == 1)
            {
                maxy = 0;
            }

            for (; num_players > 0; num_players--)
            {
                float max_dist = 0;
                Player mas_alejado = null;
                for (int i = 0; i < main_players.Length; i++)
                {
                    Player p = main_players[i];

                    if (p.expulsado)
                    {
                        continue;
                    }

                    float dm = Math.Abs(p.y - maxy);

                    if (dm > max_dist || mas_alejado == null)
                    {
                        max_dist = dm;
                        mas_alejado = p;
                    }
                }
                alejados[num_players - 1] = mas_alejado;
                // The chosen player is moved onto the goal line, so their distance becomes 0 and
                // the next round picks someone else.
                mas_alejado.y = maxy;
            }

            return alejados;
        }


        /// <summary>
        /// Refreshes the rival's defensive line (which also sets the rival's last_def_y) and hands
        /// it to each non-expelled player.
        /// </summary>
        public virtual void updateOffside()
        {

            // actualizamos la posición del equipo contrario
            min_y_rival = GameStates.teams[1 - id_team].updateOffsideLine();
            // actualizamos la línea de fuera de juego
            foreach (Player p in main_players)
            {
                if (!p.expulsado)
                {
                    p.updateOffside(min_y_rival);
                }
            }

        }



        public virtual void updateOffsidePase()
        {
            updateOffsidePase(false);
        }

        /// <summary>
        /// Snapshots each player's offside state into is_offside_pase at the moment of a pass.
        /// force_false clears it for every player, expelled included, without recomputing.
        /// </summary>
        public virtual void updateOffsidePase(bool force_false)
        {
            if (!force_false) {
            updateOffside();
            foreach (Player p in main_players)
            {
                if (!p.expulsado && p.is_offside)
                {
                    p.is_offside_pase = true;
                }
                else
                {
                    p.is_offside_pase = false;
                }
            }
            } else {
                foreach (Player p in main_players)
                {
                    p.is_offside_pase = false;
                }
            }
        }

        /// <summary>
        /// Returns the y of the deepest non-expelled, non-substituted outfield player: the largest
        /// y for team 0, the smallest for team 1. The keeper is not counted. -1000 marks the first
        /// player and is returned when nobody qualifies.
        /// </summary>
        public virtual float updateOffsideLine()
        {

            float min_y = -1000;
            foreach (Player p in main_players)
            {
                if (!p.expulsado && !p.sustituido)
                {
                    if (min_y == -1000)
                    {
                        min_y = p.y;
                    }
                    else if (id_team == 0 && p.y > min_y)
                    {
                        min_y = p.y;
                    }
                    else if (id_team == 1 && p.y < min_y)
                    {
                        min_y = p.y;
                    }
                }
            }


            last_def_y = min_y;

            return min_y;
        }



        /// <summary>
        /// ajusta las posiciones de cara a evitar el offside, 
        /// es por eso que a los defensas les ponemos el nivel de experiencia
        /// por encima, queremos que no hagan offside a menos que el trabajo en equipo lo compense
        /// tenemos sólo en cuenta la línea de defensa, el portero y el balón
        /// </summary>
        /// <param name="p"></param>
        /// <param name="newy"></param>
        /// <returns></returns>
        public virtual float evitarOffside(Player p, float newy)
        {
            // distance = 20 * (2 - exp / 99 - regate / 99) - 15, with experiencia divided by 1000
            // and capped at 99. It runs from 25, with both at 0, to -15, with both at 99. With
            // both at 49.5 it is 5.
            float exp = p.prefs.experiencia / 1000f;
            if (exp > 99) exp = 99;
            float distance = 20 * (2 - exp / 99.0f - p.prefs.regate / 99.0f) - 15;

            if (id_team == 0)
            {
                // The line is the nearer of the rival's last defender and the ball. A team 0
                // player already beyond it, in the attacking half, gets target min_def - distance:
                // 25 units past the line at distance 25, 15 units short of it at -15. The test
                // uses the player's current y, not newy.
                float min_def = Math.Min(GameStates.teams[1 - id_team].last_def_y, GameStates.ball.y);
                if (p.y < min_def && p.y < GameStates.MAXY / 2)
                {
                    newy = min_def - distance; // esto es por el tema de la experiencia
                }

            }
            else
            {
                float max_def = Math.Max(GameStates.teams[1 - id_team].last_def_y, GameStates.ball.y);
                if (p.y > max_def && p.y > GameStates.MAXY / 2)
                {
                    newy = max_def + distance;
                }
            }
            return newy;
        }

        /// <summary>
        /// Switching sides recomputes the tactic, which rewrites posiciones mirrored for the new
        /// id. pos advances for expelled players too, so each row still matches its player index.
        /// </summary>
        public virtual void changeIdTeam(int new_id)
        {

            id_team = new_id;
            updateTactic(id_tactica, id_formation);
            int pos = 0;
            foreach (Player p in main_players)
            {
                if (!p.expulsado)
                {
                    int x = posiciones[pos][0];
                    int y = posiciones[pos][1];
                    p.setIdTeam(id_team, x, y);
                }

                pos++;
            }
            keeper.IdTeam = id_team;
            control.changeIdTeam(id_team);

        }

        /// <summary>
        /// Shootout switch: all outfield players, expelled included, are parked at (-1000, -1000).
        /// The tactic and start spots are left as they are.
        /// </summary>
        public virtual void changeIdTeamPenalties(int new_id)
        {
            id_team = new_id;
            foreach (Player p in main_players)
            {
                p.setIdTeam(id_team, -1000, -1000);

            }
            control.changeIdTeam(id_team);
            keeper.IdTeamPenalties = id_team;



        }

        /// <summary>
        /// Writes a nested array: the keeper's row first, then the ten outfield rows, each with 13
        /// values. The keeper's bounds and marking distance are written as five zeros.
        /// </summary>
        public virtual void getPositions(System.Text.StringBuilder sb)
        {
            sb.Append("[");
            // keeper
            sb.Append("[");
            sb.Append(Math.Floor(keeper.x));
            sb.Append(",");
            sb.Append(Math.Floor(keeper.y));
            sb.Append(",");
            sb.Append(keeper._rol);
            sb.Append(",0,0,0,0,0,");
            sb.Append(keeper.hasBall(GameStates.ball) ? 1 : 0);
            sb.Append(",");
            sb.Append(keeper.Equals(player_controlado) ? 1 : 0);
            sb.Append(",");
            sb.Append(Math.Floor(keeper.dest_x));
            sb.Append(",");
            sb.Append(Math.Floor(keeper.dest_y));
            sb.Append(",");
            sb.Append((int)keeper.prefs.energia);
            sb.Append("]");
            foreach (Player p in main_players)
            {
                sb.Append(",");
                sb.Append("[");
                sb.Append((int)Math.Floor(p.x));
                sb.Append(",");
                sb.Append((int)Math.Floor(p.y));
                sb.Append(",");
                sb.Append(p._rol);
                sb.Append(",");
                sb.Append((int)p.xmin);
                sb.Append(",");
                sb.Append((int)p.xmax);
                sb.Append(",");
                sb.Append((int)p.ymin);
                sb.Append(",");
                sb.Append((int)p.ymax);
                sb.Append(",");
                sb.Append(PlayersFilter.distancias_dermarque[p._rol]);
                sb.Append(",");
                sb.Append(p.hasBall(GameStates.ball) ? 1 : 0);
                sb.Append(",");
                sb.Append(p.Equals(player_controlado) ? 1 : 0);
                sb.Append(",");
                sb.Append((int)Math.Floor(p._xdest));
                sb.Append(",");
                sb.Append((int)Math.Floor(p._ydest));
                sb.Append(",");
                sb.Append((int)p.prefs.energia);
                sb.Append("]");
            }

            sb.Append("]");
        }

        /// <summary>
        /// Falls back to entry 0 when the chosen formation or tactic entry is null. posiciones2 is
        /// set before posicionarDefault, which reads it.
        /// </summary>
        public virtual void updateTactic(int new_id_tac, int new_id_form)
        {

            id_formation = new_id_form;
            id_tactica = new_id_tac;
            formation = tprefs.formations[id_formation];
            if (formation == null)
            {
                id_formation = 0;
                formation = tprefs.formations[id_formation];
            }
            tactic = tprefs.tactics[id_tactica];
            if (tactic == null)
            {
                id_tactica = 0;
                tactic = tprefs.tactics[id_tactica];
            }
            posiciones2 = formation.posiciones;

            // calculamos la posición de las líneas en el campo().
            posicionarDefault();

            // calculamos la posición de las 3 líneas
            float[] lin_y = new float[5];
            int[] lin_n = new int[5];

            // Roles here come from md.demarcaciones, not from the role codes posicionarDefault
            // just wrote into posiciones. lin_y and lin_n have five slots, so role codes must stay
            // below 5.
            for (int i = 0; i < 10; i++)
            {
            
                int rol = md.demarcaciones[formation.positions[i+1]];
                
                lin_y[rol] = lin_y[rol] + posiciones[i][1];
                lin_n[rol] = lin_n[rol] + 1;
            }

            for (int i = 2; i <= 4; i++)
            {
                if (lin_n[i] > 0)
                {
                    lin_y[i] = (lin_y[i] / lin_n[i]);
                    float d = 0;
                    if (i == DemarcacionType.DEF)
                    {
                        d = tactic.pos_def;
                    }
                    else if (i == DemarcacionType.MED)
                    {
                        d = tactic.pos_med;
                    }
                    else if (i == DemarcacionType.DEL)
                    {
                        d = tactic.pos_del;
                    }
                    // Tactic line values run 0..99. Team 0 uses 99 - d because it defends the
                    // high-y end; the result is then scaled to MAXY. For example, pos_def 30 for
                    // team 0 puts the target at 69/99 of MAXY.
                    if (id_team == 0)
                    {
                        d = 99 - d;
                    }
                    d = d*(GameStates.MAXY/99f);

                    difs_lineas[i] = d - lin_y[i];
                }
            }

        }

        /// <summary>
        /// Passes each slot's formation position id (slot i + 1, because slot 0 is the keeper) to
        /// the player's preferences.
        /// </summary>
        public virtual void updateAverages()
        {
            for (int i = 0; i < 10; i++)
            {
                int rol = formation.positions[i + 1];
                main_players[i].prefs.updateAverages(rol);
            }
        }

        public virtual void updateStartPosition()
        {
            for (int i = 0; i < 10; i++)
            {
                int rol = formation.positions[i + 1];
                main_players[i].prefs.initial_pos = rol;
            }
        }

        /// <summary>
        /// Applies the first advanced tactic, in dictionary value order, whose time condition (an
        /// exact time if time_search, else an interval) and score condition match. It returns 1 if
        /// the tactic changed, 2 if the formation changed, 3 if both, 0 otherwise.
        /// </summary>
        public virtual int updateAdvancedTactics(bool time_search, int oponent_goals, long real_time)
        {
            System.Collections.IEnumerator items = tprefs.advanced_tactics.Values.GetEnumerator();

            bool not_found = true;
            bool cumple = false;

            int changes = 0;

            items.Reset();

            while (items.MoveNext() && not_found)
            {

                AdvancedTactic at = (AdvancedTactic) items.Current;

				if (time_search)
				{
					cumple = at.isTheTime ((int)real_time);
				}
				else
				{
					cumple = at.isTheInterval ((int)real_time);
						
				}

                if (cumple && at.isTheResult(goals, oponent_goals))
                {

                	// An id of 0 means "keep the current one". The change is written into tprefs,
                	// so it persists for later calls.
                	if (at.id_tactic != 0  && tprefs.tactica != at.id_tactic)
                	{
                        tprefs.tactica = at.id_tactic;
                        changes += 1;
                	}
                	if (at.id_formation != 0  && tprefs.formation != at.id_formation)
                	{
                        tprefs.formation = at.id_formation;
                        changes += 2;
                	}

                    // Runs on every match, even when neither id changed.
                    updateTactic(tprefs.tactica, tprefs.formation);
                    updateAverages();

                    not_found = false;

                    // Each of the three pairs is queued only when its outgoing id is non-zero and
                    // changes remain. The caller carries out the substitution.
                    if (cambios_restantes > 0 && at.id_jugador1 != 0) {
                        id_player_out[0] = at.id_jugador1;
                        id_player_in[0] = at.id_suplente1;

                        ha_habido_cambio = true;
                    }
                    if (cambios_restantes > 0 && at.id_jugador2 != 0) {
                        id_player_out[1] = at.id_jugador2;
                        id_player_in[1] = at.id_suplente2;

                        ha_habido_cambio = true;
                    }
                    if (cambios_restantes > 0 && at.id_jugador3 != 0) {
                        id_player_out[2] = at.id_jugador3;
                        id_player_in[2] = at.id_suplente3;

                        ha_habido_cambio = true;
                    }

                    // actualizamos la posición inicial y la banda de los jugadores con la nueva formación
                    for (int i = 0; i < 10; i++)
                    {
                        // Non-expelled players take their new start spot from posiciones,
                        // rewritten by updateTactic, and the band of their new formation slot.
                        if (!main_players[i].expulsado)
                        {
                            main_players[i].x_start = posiciones[i][0];
                            main_players[i].y_start = posiciones[i][1];
                            main_players[i].banda = md.bandas[formation.positions[i + 1]];
                        }
                    }
                }
            }
            items = null;
            return changes;
        }

        /// <summary>
        /// Dumps the keeper, every outfield player and each non-null substitute.
        /// </summary>
        public virtual void var_dump()
        {
            keeper.var_dump();

            for (int i = 0; i < main_players.Length; i++)
            {
                main_players[i].var_dump();
            }

            for (int i = 0; i < suplentes.Length; i++)
            {
                if (suplentes[i] != null) suplentes[i].var_dump();
            }
        }

    }
}
