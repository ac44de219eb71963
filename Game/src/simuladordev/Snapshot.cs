/*
 * Copies the ball and all 22 players from the shared game state into flat per-team arrays of
 * position, animation action and facing direction. Coordinates are shifted by fixed offsets and
 * the y and z axes are swapped. The getters then read a player by one index from 0 to 21: team 1
 * comes first, and slot 0 of each team is the keeper.
 */
namespace simuladordev
{
    public class Snapshot
    {
        /// <summary>
        /// Each team gets 11 slots: slot 0 holds the keeper and slots 1 to 10 hold main_players 0
        /// to 9.
        /// </summary>
        public Snapshot()
        {
            players_team1_x = new float[11];
            players_team1_z = new float[11];
            players_team1_action = new int[11];
            players_team1_dir = new int[11];

            players_team2_x = new float[11];
            players_team2_z = new float[11];
            players_team2_action = new int[11];
            players_team2_dir = new int[11];
        }
        
        public float ball_x, ball_y, ball_z;
        public float[] players_team1_x, players_team1_z;
        public int[] players_team1_action, players_team1_dir;
        public float[] players_team2_x, players_team2_z;
        public int[] players_team2_action, players_team2_dir;
        /// <summary>
        /// Fills s in place and returns it. When s is null a new instance is made, so a caller can
        /// pass the previous result back to reuse its arrays.
        /// </summary>
        public static Snapshot saveSnapShot(Snapshot s)
        {
            if (s == null)
            {
                s = new Snapshot();
            }
            // The ball's height z becomes snapshot y plus 3.5, and its y becomes snapshot z minus
            // 690. Example: a ball at x=500, y=690, z=0 is stored as (0, 3.5, 0).
            s.ball_x = Program.scn.ball.x - 500;
            s.ball_y = Program.scn.ball.z + 3.5f;
            s.ball_z = Program.scn.ball.y - 690;

            // Keepers supply accion and dir, while main players supply _action and _direction.
            // Both are written into the same action and direction arrays.
            s.players_team1_x[0] = simulador.GameStates.teams[0].keeper.x - 500;
            s.players_team1_z[0] = simulador.GameStates.teams[0].keeper.y - 690;
            s.players_team1_action[0] = simulador.GameStates.teams[0].keeper.accion;
            s.players_team1_dir[0] = simulador.GameStates.teams[0].keeper.dir;
            
            // Requires at least 10 entries in main_players, otherwise indexing throws.
            for (int i = 0; i < 10; i++)
            {
                s.players_team1_x[i + 1] = simulador.GameStates.teams[0].main_players[i].x - 500;
                s.players_team1_z[i + 1] = simulador.GameStates.teams[0].main_players[i].y - 690;
                s.players_team1_action[i + 1] = simulador.GameStates.teams[0].main_players[i]._action;
                s.players_team1_dir[i + 1] = simulador.GameStates.teams[0].main_players[i]._direction;
            }

            s.players_team2_x[0] = simulador.GameStates.teams[1].keeper.x - 500;
            s.players_team2_z[0] = simulador.GameStates.teams[1].keeper.y - 690;
            s.players_team2_action[0] = simulador.GameStates.teams[1].keeper.accion;
            s.players_team2_dir[0] = simulador.GameStates.teams[1].keeper.dir;
            
            for (int i = 0; i < 10; i++)
            {
                s.players_team2_x[i+1] = simulador.GameStates.teams[1].main_players[i].x - 500;
                s.players_team2_z[i + 1] = simulador.GameStates.teams[1].main_players[i].y - 690;
                s.players_team2_action[i + 1] = simulador.GameStates.teams[1].main_players[i]._action;
                s.players_team2_dir[i + 1] = simulador.GameStates.teams[1].main_players[i]._direction;
            }
            return s;
        }

        /// <summary>
        /// Indexes below 11 read team 1 and others read team 2 at num-11. Example: 14 reads team 2
        /// slot 3, which holds main_players[2]. There is no range check, so a negative index or one
        /// above 21 throws.
        /// </summary>
        public float getXPlayer(int num)
        {
            if (num< 11)
            {
                return players_team1_x[num];
            }
            else
            {
                return players_team2_x[num - 11];
            }
        }
        public float getZPlayer(int num)
        {
            if (num < 11)
            {
                return players_team1_z[num];
            }
            else
            {
                return players_team2_z[num - 11];
            }
        }

        /// <summary>
        /// Reads the same action arrays as getAnim, so keepers and field players share one lookup.
        /// </summary>
        public int getAnimKeeper(int num)
        {
            if (num < 11)
            {
                return players_team1_action[num];
            }
            else
            {
                return players_team2_action[num - 11];
            }
        }
        public int getAnim(int num)
        {
            if (num < 11)
            {
                return players_team1_action[num];
            }
            else
            {
                return players_team2_action[num - 11];
            }
        }
        /// <summary>
        /// Returns the direction captured at save time, using the same index split as the position
        /// getters.
        /// </summary>
        public int getDir(int num)
        {
            if (num < 11)
            {
                return players_team1_dir[num];
            }
            else
            {
                return players_team2_dir[num - 11];
            }
        }
    }
}
