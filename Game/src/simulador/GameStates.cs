/*
 * Holds the match's shared static state: field and goal sizes, the current phase, the ball and
 * both teams, who last touched the ball, and foul and offside flags. setLastTeamTouch records each
 * touch and credits a possession recovery when the ball changes team during play.
 * playerTouchedBall either flags an offside, judged against y-position snapshots taken at the
 * previous legal touch, or takes a fresh snapshot through getCurrentStateOutGame. reset returns
 * the per-match fields to their start values.
 */
using System;

namespace simulador
{
    public class GameStates { 
        /// <summary>
        /// Largest valid coordinates, one less than SIZEX and SIZEY, so positions run from 0 to 999
        /// across and from 0 to 1379 along.
        /// </summary>
        public readonly static int MAXX = 1000-1;
        public readonly static int MAXY = 1380-1;

        public const int STATE_START = -1;
        public const int STATE_ORDERS = 0;
        public const int STATE_END_GAME = 1;
        public const int STATE_PAUSE = 2;
        public const int STATE_RUNNING = 3;
        public const int STATE_WAITING_RIVAL = 4;
        public const int STATE_ORDERS_MOVE = 5;

        // The game states of SceneGame.game_state under the names the AI and Team use.
        public const int STATE_PLAYING = SceneGame.GAME_PLAYING;
        public const int STATE_FREEKICK = SceneGame.GAME_FREEKICK;
        public const int STATE_THROW_IN = SceneGame.GAME_THROWIN;
        public const int STATE_GOALKICK = SceneGame.GAME_GOALKICK;
        public const int STATE_CORNER = SceneGame.GAME_CORNER;
        public const int STATE_PENALTY = SceneGame.GAME_PENALTY;
        public const int GAME_STATE_PLAY = SceneGame.GAME_PLAYING;
        public const int GAME_STATE_PENAL_START = SceneGame.GAME_FREEKICK;

        public const int SIZEX = 1000;
        public const int SIZEY = 1380;
        public const int GOAL_MINX = 422;
        public const int GOAL_MAXX = 576;

        public const int GOALKICK_MINX = 365;
        public const int GOALKICK_MAXX = 632;
        public const int GOALKICK_MINY = 80;
        public const int GOALKICK_MAXY = 1300;

        public const float ancho_balon = 3.0f;
        public const float alto_porteria = 42.0f;
        public const float prof_porteria = 25.0f;
        public const float ancho_palo = 1.5f;

        public const int frames_per_second = 20;

        public static int mState = STATE_ORDERS;
        public static Team[] teams;
        public static BallGameObject ball;

        /// <summary>
        /// Team index of the last touch; last_last_team_touch keeps the team before it, unless the
        /// touch was forced.
        /// </summary>
        public static int last_team_touch = 0;
        public static int last_last_team_touch = 0;
        public static Player last_player_touch = null;
        public static Player last_field_player_touch = null;
        public static long last_turn_recuperacion = 0;
        public static bool ha_habido_falta = false;
        public static bool ha_habido_offside = false;
        public static int _equipo_falta = 0;
        public static Player player_falta = null;
        public static Player player_recibe_falta = null;
        public static Player player_has_ball = null;
        public static bool tanda_penaltis = false;
        public static int equipo_saca_en_cambios = -1;
        public static int estado_en_cambios = 0;
        public static long turn_time = 0;
        public static bool debug = false;
        

        public static float canvas_offset_x = 0.0f;
        public static float canvas_offset_y = 0.0f;

        public static string ultima_accion = string.Empty;
        public static bool hay_barrera = false; //ajustar pos x 
        public static float faultPositionX = 0.0f;
        public static float faultPositionY = 0.0f; // usar con absolutos

        /// <summary>
        /// Starts at midfield: MAXY/2 is 689 by integer division, then stored as a float.
        /// </summary>
        public static float YBallPositionWhenKicked=MAXY/2;
        /// <summary>
        /// Y positions of each team's ten main players at the last legal touch, read by the offside
        /// test.
        /// </summary>
        public static float[] positionsTeam0 = new float[10];
        public static float[] positionsTeam1 = new float[10];
        public static float[] positionBall = new float[2];
        public static Player playerBall = null;

        public static void initialize(){
            
        }

        public static Player LastTeamTouch{
            set{
                setLastTeamTouch(value,false);
            }
            
        }

        public static void setLastTeamTouch(Player p, bool force){
            if(p==null) return;
            // A repeated touch by the same player is ignored, so it neither counts a recovery nor
            // shifts last_last_team_touch; force overrides this.
            if (p==last_field_player_touch && !force) return;
            int current_team = p._equipo;


            if(SceneGame.game_state==SceneGame.GAME_PLAYING && last_team_touch!=current_team && p!=null)
            {
                // Recoveries are credited at most once per frames_per_second turns: with the last
                // one at turno 100, a change at 115 is not counted and one at 121 is.
                if(SceneGame.turno-last_turn_recuperacion > frames_per_second)
                {
                    last_turn_recuperacion = SceneGame.turno;
                    p.recuperaciones++;
                }
            }
            
            last_field_player_touch = p;
            // A forced touch sets both fields to the same team, so the earlier team is dropped.
            if(force) last_last_team_touch = current_team;
            else last_last_team_touch = last_team_touch;
            last_player_touch = p;
            last_team_touch = current_team;

            Console.WriteLine("setLastTeamTouch last_last_team_touch: "+last_last_team_touch+" last_team_touch: "+last_team_touch);
        }


        /// <summary>
        /// Records the touching player and the current ball and player positions as the reference
        /// for the next offside test.
        /// </summary>
        public static void getCurrentStateOutGame(Player p){
            playerBall = p;
            positionBall[0] = ball.x;
            positionBall[1] = ball.y;

            for(int i = 0; i<10; i++){
                positionsTeam0[i]=teams[0].main_players[i].y;
                // Sent-off players are placed at y 690, the midline (SIZEY/2), so they fail the
                // half check themselves and, as opponents, never stand beyond an attacker.
                if(teams[0].main_players[i].expulsado) positionsTeam0[i] = 690;
                positionsTeam1[i]=teams[1].main_players[i].y;
                if(teams[1].main_players[i].expulsado) positionsTeam1[i] = 690;
            }
        }

        /// <summary>
        /// Returns the player's index among its team's first ten main players, or 10 when it is not
        /// among them.
        /// </summary>
        public static int getIdPlayer(Player p){
            int team = p._equipo;
            for(int i = 0; i<10; i++){
                if(teams[team].main_players[i]==p)return i;
            }
            return 10;
        }

        /// <summary>
        /// Team 0 can be offside only in the half below y 690, team 1 only above it. At the
        /// snapshot the player must be in that half, strictly beyond every one of the ten opponents
        /// and strictly beyond the player who last touched. Example: a team 0 player at y 400,
        /// lowest opponent at 450 and last toucher at 500 gives true.
        /// </summary>
        public static bool thisPlayerWasInOutside(Player p){
            int id_team = p._equipo;
            int idPlayer = getIdPlayer(p);
            if (idPlayer==10) return false;
            // explusado en la zona 690
            if(id_team==0){
                if(positionsTeam0[idPlayer]>=690) return false;
            }
            else{
                if(positionsTeam1[idPlayer]<=690) return false;
            }


            for(int i = 0; i<10; i++){
                if(id_team == 0){
                    if(positionsTeam0[idPlayer]>=positionsTeam1[i]) return false;
                }
                else{
                    if(positionsTeam1[idPlayer]<=positionsTeam0[i]) return false;
                }
            }

            int idBallPlayer = getIdPlayer(playerBall);
            // Players outside the first ten, on either side, are never judged offside.
            if (idBallPlayer==10) return false;


            if(id_team == 0){
                if(positionsTeam0[idPlayer]>=positionsTeam0[idBallPlayer]) return false;
            }
            else{
                if(positionsTeam1[idPlayer]<=positionsTeam1[idBallPlayer]) return false;
            }

            return true;
        }

        public static void playerTouchedBall(Player p){
            // The test counts only when another player of the same team made the snapshot touch,
            // so a player's own later touch never flags offside.
            if(thisPlayerWasInOutside(p) && SceneGame.game_state==SceneGame.GAME_PLAYING && p!=playerBall && p._equipo==playerBall._equipo)
            {
                ha_habido_offside=true;
                _equipo_falta = p._equipo;
                player_falta = p;
                p.fuera_de_juego++;
            }
            else{
                // Only a touch that raises no offside refreshes the snapshot; after an offside the
                // old reference stays in place.
                getCurrentStateOutGame(p);
            }
        }
     
        /// <summary>
        /// Restores the per-match fields to their start values; teams and ball are left as they
        /// are.
        /// </summary>
        public static void reset(){
            positionsTeam0 = new float[10];
            positionsTeam1 = new float[10];
            positionBall = new float[2];
            playerBall = null;

            last_team_touch = 0;
            last_last_team_touch = 0;
            last_player_touch = null;
            last_field_player_touch = null;
            last_turn_recuperacion = 0;
            mState = STATE_ORDERS;
            ha_habido_falta = false;
            ha_habido_offside = false;
            _equipo_falta = 0;
            player_falta = null;
            player_recibe_falta = null;
            player_has_ball = null;
            tanda_penaltis = false;
            equipo_saca_en_cambios = -1;
            estado_en_cambios = 0;
            turn_time = 0;
            debug = false;
            canvas_offset_x = 0.0f;
            canvas_offset_y = 0.0f;
            ultima_accion = string.Empty;
            hay_barrera = false;

            faultPositionX = 0.0f;
            faultPositionY = 0.0f;
        }

    }
}
