/*
 * Runs a two-team football match as a turn-based state machine over a fixed number of turns, and
 * records what happens as a text log of events. Each turn updateState works out what the current
 * game_state means. Open play is checked for fouls, offsides, balls out of play, goals and the end
 * of each half, and any stoppage goes through setNextGameState. That method parks the match in
 * GAME_WAITING for a countdown before the restart state takes over, and restart states arrange
 * players, choose a taker and drop into GAME_FREEKICK until a team's updateInput hands back
 * another state. updateInput, updateAI, updatePhysics and updateAnimations then move teams,
 * keepers, referees and the ball, and updateAnimations advances the shared turn counter.
 */
using System;
namespace simulador
{
	/// <summary>
	/// Match state is kept in public or internal fields that Team, Player and the other simulator
	/// classes read and write; game_state, half, turno and real_time are static, and the
	/// constructor resets them for each new match.
	/// </summary>
	public class SceneGame:Scene
	{

		/// <summary>
		/// Match states are used both as values of game_state and as indexes into eventos_correl
		/// and event_names; they run from 0 to 26, which is why both arrays hold 27 entries.
		/// </summary>
		public const int GAME_START = 0;
		public const int GAME_PLAYING = 1;
		public const int GAME_END = 2;
		public const int GAME_PAUSE = 3;
		public const int GAME_FREEKICK = 4;
		public const int GAME_THROWIN = 5;
		public const int GAME_GOAL = 6;
		public const int GAME_GOALKICK = 7;
		public const int GAME_CORNER = 8;
		public const int GAME_WAITING = 9;
		public const int GAME_FAULT = 10;
		public const int GAME_PENALTY =  11;
		public const int GAME_HALFTIME = 12;
		public const int GAME_OFFSIDE = 13;
		public const int GAME_YELLOW = 14;
		public const int GAME_RED = 15;
		public const int GAME_PLAYER_IN = 16;
		public const int GAME_PLAYER_OUT = 17;
		public const int GAME_PLAYER_OFF = 18;
		public const int GAME_PLAYER_GOING = 19;
		public const int GAME_INJURY = 20;
		public const int GAME_END_END = 21;
		public const int GAME_DESEMPATE_PENALTIS = 22;
		public const int GAME_EXPULSION_CHANGE = 23;
		public const int GAME_DOUBLE_YELLOW = 24;
		public const int GAME_TACTIC_CHANGE = 25;
		public const int GAME_FORMATION_CHANGE = 26;

		/// <summary>
		/// Maps each state constant to the code written into the event log; a code of 0 makes
		/// fireEvent drop the event, so playing, pause, free kick and waiting never appear in the
		/// log.
		/// </summary>
		internal int[] eventos_correl = new int[27];
		/// <summary>
		/// Printable label for each state constant, filled in the constructor in the same index
		/// order.
		/// </summary>
		internal string[] event_names = new string[27];

		/// <summary>
		/// Spot where the ball is placed when the GAME_WAITING countdown ends; setNextGameState
		/// writes it, updateStateWaiting applies it, and GAME_PLAYER_IN puts the ball back on it
		/// after substitutions.
		/// </summary>
		public float game_state_ball_x = GameStates.MAXX / 2;
		public float game_state_ball_y = GameStates.MAXY / 2;

		/// <summary>
		/// Current state; while it is GAME_WAITING the real target is held in game_state_next.
		/// Being static, it keeps its value across instances until the constructor or startGame
		/// resets it.
		/// </summary>
		public static  int game_state = GAME_WAITING;

		/// <summary>
		/// Match length in simulated minutes; the constructor overwrites it with maxtime and turns
		/// it into maxturns.
		/// </summary>
		public float game_minutes = 5.0f;
		/// <summary>
		/// Minutes shown on the clock: updateState scales turno/maxturns onto 0..max_real_time to
		/// get real_time.
		/// </summary>
		public int max_real_time = 90;
		/// <summary>
		/// Which half is being played; set to 2 when the GAME_HALFTIME restart runs and read by
		/// updateAnimations.
		/// </summary>
		public static  int half = 1;

		private Random r = RandomNumber.Random;

		/// <summary>
		/// Index 0 and 1 are team slots, not fixed clubs: half time and each shoot-out kick swap
		/// the two objects, and GAME_END_END swaps them back so slot 0 matches mData.teams[0].
		/// </summary>
		public Team[] teams;
		public BallGameObject ball;
		public MatchData mData;

		/// <summary>
		/// Set once a taker has been chosen for the current restart, so the placement and taker
		/// search in updateStateFreekick and in the penalty, start and half-time handlers run only
		/// once; cleared in several states, including open play.
		/// </summary>
		public bool searchedShooter;

		/// <summary>
		/// All 20 outfield players, team 0 first; substitutions replace entries in place so physics
		/// and AI reach the incoming player.
		/// </summary>
		private Player[] players;
		private Keeper[] keepers;
		public Referee[] referees;

		/// <summary>
		/// Fixed colliders: 18 built by hand plus one per row of tribunas.
		/// </summary>
		private StaticGameObject[] staticobjects;
		/// <summary>
		/// Everything the ball can hit, built once through ListaObjetos and passed to
		/// ball.updateStatus on each physics call.
		/// </summary>
		private StaticGameObject[] lista_objetos;
		/// <summary>
		/// Restart state that takes over when the waiting countdown reaches zero.
		/// </summary>
		public int game_state_next = GAME_START;
		/// <summary>
		/// Last restart state entered; once game_state has become GAME_FREEKICK,
		/// updateStateFreekick uses it to tell throw-ins, corners, goal kicks and penalties apart.
		/// </summary>
		public int game_state_last = GAME_START;
		/// <summary>
		/// Turns left in GAME_WAITING: 80 by default and 160 after a goal or a card.
		/// </summary>
		public int game_state_wait;
		/// <summary>
		/// Team that takes the next restart; placement, taker choice and input routing all read it.
		/// </summary>
		public int game_state_next_team;
		/// <summary>
		/// Global turn counter; set to 0 at construction and by startGame, and increased only by
		/// updateAnimations in this class.
		/// </summary>
		public static long turno = 0;
		/// <summary>
		/// Turn at which full time becomes possible; each shoot-out kick adds 400 to it.
		/// </summary>
		public long maxturns = 0;
		public long turnos_por_parte = 0;
		/// <summary>
		/// Turn after which half time may be called: half of maxturns, rounded up.
		/// </summary>
		public long turn_half_time;
		/// <summary>
		/// Turn at which the current penalty was set up; the shoot-out moves on 160 turns later.
		/// </summary>
		public long turno_penalty = 0;

		/// <summary>
		/// Displayed match minute, recomputed by each updateState; prev_real_time holds the last
		/// multiple of 15 that triggered a tactics review.
		/// </summary>
		public static  long real_time = 0;
		public  long prev_real_time = 0;

		/// <summary>
		/// Audio identifiers passed to Sounds.addAudio or stored as a collider's sound_bota.
		/// </summary>
		internal int sound_pito = 8;
		internal int sound_gol = 5;
		internal int sound_body = 2;
		internal int sound_red = 9;
		internal int sound_vallas = 11;
		internal int sound_pal = 7;


		/// <summary>
		/// Whether a draw at full time goes to a penalty shoot-out.
		/// </summary>
		internal bool desempate_penaltis;
		/// <summary>
		/// Rounds left in the shoot-out; starts at 5 and is held at 1 once used up, which gives
		/// sudden death.
		/// </summary>
		internal int numero_penaltis_restantes;
		/// <summary>
		/// Alternates between 0 and 1 from kick to kick; the count of rounds drops after each kick
		/// where it is 1.
		/// </summary>
		internal int equipo_penalti_chuta;

		/// <summary>
		/// Event log text: one line per turn that had events, written by fireEvent and handed to
		/// EventData.parseText at the end.
		/// </summary>
		internal System.Text.StringBuilder eventos_turno;
		/// <summary>
		/// Events already written this turn; reset at the top of updateState so the next event
		/// starts a new line.
		/// </summary>
		internal int num_eventos_turno;

		/// <summary>
		/// Foul spot and fouling team, saved before setNextGameState clears the GameStates foul
		/// fields, so the card states can still choose between a free kick and a penalty.
		/// </summary>
		internal float player_falta_tarjeta_x = 0;
		internal float player_falta_tarjeta_y = 0;
		internal int _equipo_falta_tarjeta = 0;

		/// <summary>
		/// Turns spent outside GAME_PLAYING; updateState forces play to resume once it passes 1000.
		/// </summary>
		internal int freekick_turns = 0;

		private bool hasShowed;

		/// <summary>
		/// Builds the match: event tables, turn budget, ball, teams, referees and colliders. It
		/// publishes the ball and teams through GameStates, then calls startGame so the first
		/// updates open with a countdown before kick-off. The static half, real_time and turno are
		/// reset here because otherwise they would carry the previous match's values.
		/// </summary>
		public SceneGame(TeamPreferences team0, TeamPreferences team1, int maxtime, MatchData md, bool desempate_penaltis):base()
		{
			half = 1;
			real_time = 0;

			this.desempate_penaltis = desempate_penaltis;
			mData = md;
			event_names[GAME_START] = "GAME_START";
			event_names[GAME_PLAYING] = "GAME_PLAYING";
			event_names[GAME_END] = "GAME_END";
			event_names[GAME_PAUSE] = "GAME_PAUSE";
			event_names[GAME_FREEKICK] = "GAME_FREEKICK";
			event_names[GAME_THROWIN] = "GAME_THROWIN";
			event_names[GAME_GOAL] = "GAME_GOAL";
			event_names[GAME_GOALKICK] = "GAME_GOALKICK";
			event_names[GAME_CORNER] = "GAME_CORNER";
			event_names[GAME_WAITING] = "GAME_WAITING";
			event_names[GAME_FAULT] = "GAME_FAULT";
			event_names[GAME_PENALTY] = "GAME_PENALTY";
			event_names[GAME_HALFTIME] = "GAME_HALFTIME";
			event_names[GAME_OFFSIDE] = "GAME_OFFSIDE";
			event_names[GAME_YELLOW] = "GAME_YELLOW";
			event_names[GAME_RED] = "GAME_RED";
			event_names[GAME_PLAYER_IN] = "GAME_PLAYER_IN";
			event_names[GAME_PLAYER_OUT] = "GAME_PLAYER_OUT";
			event_names[GAME_PLAYER_OFF] = "GAME_PLAYER_OFF";
			event_names[GAME_PLAYER_GOING] = "GAME_PLAYER_GOING";
			event_names[GAME_INJURY] = "GAME_INJURY";
			event_names[GAME_END_END] = "GAME_END_END";
			event_names[GAME_DESEMPATE_PENALTIS] = "GAME_DESEMPATE_PENALTIS";
			event_names[GAME_EXPULSION_CHANGE] = "GAME_EXPULSION_CHANGE";
			event_names[GAME_DOUBLE_YELLOW] = "GAME_DOUBLE_YELLOW";
			event_names[GAME_TACTIC_CHANGE] = "GAME_TACTIC_CHANGE";
			event_names[GAME_FORMATION_CHANGE] = "GAME_FORMATION_CHANGE";

			eventos_correl[GAME_START] = 12;
			eventos_correl[GAME_PLAYING] = 0;
			eventos_correl[GAME_END] = 19;
			eventos_correl[GAME_PAUSE] = 0;
			eventos_correl[GAME_FREEKICK] = 0;
			eventos_correl[GAME_THROWIN] = 34;
			eventos_correl[GAME_GOAL] = 1;
			eventos_correl[GAME_GOALKICK] = 14;
			eventos_correl[GAME_CORNER] = 13;
			eventos_correl[GAME_WAITING] = 0;
			eventos_correl[GAME_FAULT] = 2;
			eventos_correl[GAME_PENALTY] = 15;
			eventos_correl[GAME_HALFTIME] = 18;
			eventos_correl[GAME_OFFSIDE] = 6;
			eventos_correl[GAME_YELLOW] = 3;
			eventos_correl[GAME_RED] = 4;
			eventos_correl[GAME_PLAYER_IN] = 8;
			eventos_correl[GAME_PLAYER_OUT] = 7;
			eventos_correl[GAME_PLAYER_OFF] = 10;
			eventos_correl[GAME_PLAYER_GOING] = 37;
			eventos_correl[GAME_INJURY] = 5;
			eventos_correl[GAME_END_END] = 40;
			eventos_correl[GAME_DESEMPATE_PENALTIS] = 20;
			eventos_correl[GAME_EXPULSION_CHANGE] = 35;
			eventos_correl[GAME_DOUBLE_YELLOW] = 41;
			eventos_correl[GAME_TACTIC_CHANGE] = 42;
			eventos_correl[GAME_FORMATION_CHANGE] = 43;

			eventos_turno = new System.Text.StringBuilder();
			num_eventos_turno = 0;


			// maxtime is in minutes, and maxturns counts turns at GameStates.frames_per_second;
			// for example, 5 minutes at 30 frames per second gives 9000 turns, with the half-time
			// mark at 4500.
			game_minutes = maxtime;
			turno = 0;
			maxturns = (long)(game_minutes * 60 * GameStates.frames_per_second);
			turnos_por_parte = maxturns / 10;
			turn_half_time = (long)System.Math.Ceiling(maxturns / 2.0);
			game_state = GAME_WAITING;
			// GameStates.mState is -1 while objects are built, 0 once they are ready, and 3 after
			// startGame.
			GameStates.mState = -1;

			// Starting position only; updateStateWaiting moves the ball to the kick-off spot when
			// the first countdown ends.
			ball = new BallGameObject(150, 150);

			teams = new Team[2];
			teams[0] = new Team(team0.name, 0, team0, mData);
			teams[1] = new Team(team1.name, 1, team1, mData);

			// Ten outfield players per side; keepers are kept in their own array.
			players = new Player[10 * 2];
			keepers = new Keeper[2];
			referees = new Referee[3];

			// Two referees start just outside each side line at mid-length, and one starts 100 to
			// the left of the centre spot.
			referees[0] = new Referee(-20, GameStates.MAXY / 2, 2, 3, 2, this);
			referees[1] = new Referee(GameStates.MAXX + 20, GameStates.MAXY / 2, 3, 2, 3, this);
			referees[2] = new Referee(GameStates.MAXX / 2 - 100, GameStates.MAXY / 2, 1, 1, 4, this);

			// Copies each team's main_players into players in team order, so at this point indexes
			// 0-9 are team 0 and 10-19 are team 1.
			int k = 0;
			for (int j = 0; j < 2; j++)
			{
				foreach (Player player in teams[j].main_players)
				{
					players[k] = player;
					k++;
				}
				keepers[j] = teams[j].keeper;
			}

			// Each row gives five numbers for one stand collider. The loop below passes entries 0
			// and 2, then 1 and 3, as the first four Cillinder arguments and entry 4 as the sixth,
			// each shifted by red_with_tape_half_width.
			int[][] tribunas = new int[][]
			{
				new int[]{ 10, -48, 990, -54, 22 },
				new int[]{ 10, 1428, 990, 1434, 22 },
				new int[]{ -56, 0, -50, 1380, 22 },
				new int[]{ 1050, 0, 1056,  308, 22},
				new int[]{1050, 1086, 1056, 1380, 22},
				new int[]{1036, 409, 1086, 587, 66},
				new int[]{1036, 790, 1086, 965,66},
				new int[]{1071, 626, 1130, 753,60},
				new int[]{-134, 626, -72, 753,60}
			};
			// Slots 0-17 are filled by hand below. GAME_PLAYER_OFF equals 18, so it doubles as the
			// index where the tribunas colliders start, and the array ends up with 27 entries.
			staticobjects = new StaticGameObject[GAME_PLAYER_OFF + tribunas.Length];
			float bottom_fence_height = 115, top_fence_height = 195;

			//vallas
			staticobjects[0] = new StaticGameObject(0, 0);
			// The four fence slabs sit outside each edge of the field, 100 units thick, with a
			// height bound of 1000000. bottom_fence_height is used as the gap beyond x 0 and MAXX,
			// and top_fence_height as the gap beyond y 0 and MAXY.
			staticobjects[0].Cillinder = new Cillinder(-bottom_fence_height, GameStates.MAXX + bottom_fence_height, -top_fence_height - 100,-top_fence_height, 0, 1000000, 0, 0, 0);
			staticobjects[0].sound_bota = sound_vallas;

			staticobjects[1] = new StaticGameObject(0,0);
			staticobjects[1].Cillinder = new Cillinder(-bottom_fence_height, GameStates.MAXX + bottom_fence_height, GameStates.MAXY + top_fence_height, GameStates.MAXY + top_fence_height + 100, 0, 1000000, 0, 0, 0);
			staticobjects[1].sound_bota = sound_vallas;

			staticobjects[2] = new StaticGameObject(0,0);
			staticobjects[2].Cillinder = new Cillinder(-bottom_fence_height - 100, -bottom_fence_height, -top_fence_height, GameStates.MAXY + top_fence_height, 0, 1000000, 0, 0, 0);
			staticobjects[2].sound_bota = sound_vallas;

			staticobjects[3] = new StaticGameObject(0,0);
			staticobjects[3].Cillinder = new Cillinder(GameStates.MAXX + bottom_fence_height, GameStates.MAXX + bottom_fence_height + 100, -top_fence_height, GameStates.MAXY + top_fence_height, 0, 1000000, 0, 0, 0);
			staticobjects[3].sound_bota = sound_vallas;


			// Sizes for the structure built between x 422 and 576 behind each end line:
			// red_with_tape_half_width is the half thickness of each piece, red_poste_height the
			// depth behind the line, red_half_height the height bound, and red_tape_diagonal the
			// extra margin on the pieces at the line.
			float red_with_tape_half_width = 3;//tape
			int red_half_height = 42;
			int red_poste_height = 25;
			float red_tape_diagonal = 1.5f;

			// Slots 4-10 build the structure behind y 0. They are a full-height back piece across
			// x 422-576, side pieces at x 422 and 576 running from the back to the line, and a top
			// piece over the depth at height red_half_height. At the line itself there are two
			// vertical pieces at x 422 and 576 with sound_pal and a horizontal piece at height
			// red_half_height. The back and side pieces use Softness 0.4 and the rest 0.8.
			staticobjects[4] = new StaticGameObject(410,-58);
			staticobjects[4].Cillinder = new Cillinder(422 - red_with_tape_half_width, 576 + red_with_tape_half_width, -red_poste_height - red_with_tape_half_width, -red_poste_height + red_with_tape_half_width, 0, red_half_height + red_with_tape_half_width, 0, 0, 0);
			staticobjects[4].Softness = 0.4f;
			staticobjects[4].sound_bota = sound_red;

			staticobjects[5] = new StaticGameObject(0, 0);
			staticobjects[5].Cillinder = new Cillinder(422 - red_with_tape_half_width, 422 + red_with_tape_half_width, -red_poste_height - red_with_tape_half_width, red_with_tape_half_width, 0, red_half_height + red_with_tape_half_width, 0, 0, 0);
			staticobjects[5].Softness = 0.4f;
			staticobjects[5].sound_bota = sound_red;

			staticobjects[6] = new StaticGameObject(0, 0);
			staticobjects[6].Cillinder = new Cillinder(576 - red_with_tape_half_width, 576 + red_with_tape_half_width, -red_poste_height - red_with_tape_half_width, red_with_tape_half_width, 0, red_half_height + red_with_tape_half_width, 0, 0, 0);
			staticobjects[6].Softness = 0.4f;
			staticobjects[6].sound_bota = sound_red;

			staticobjects[7] = new StaticGameObject(0, 0);
			staticobjects[7].Cillinder = new Cillinder(422 - red_with_tape_half_width, 576 + red_with_tape_half_width, -red_poste_height - red_with_tape_half_width, 0, red_half_height - red_with_tape_half_width, red_half_height + red_with_tape_half_width, 0, 0, 0);
			staticobjects[7].Softness = 0.8f;
			staticobjects[7].sound_bota = sound_red;

			staticobjects[8] = new StaticGameObject(0, 0);
			staticobjects[8].Cillinder = new Cillinder(422 - red_with_tape_half_width - red_tape_diagonal, 422 + red_with_tape_half_width + red_tape_diagonal, -red_with_tape_half_width - red_tape_diagonal, red_with_tape_half_width + red_tape_diagonal, 0, red_tape_diagonal + red_with_tape_half_width + red_half_height, 0, 0, 0);
			staticobjects[8].Softness = 0.8f;
			staticobjects[8].sound_bota = sound_pal;

			staticobjects[9] = new StaticGameObject(0, 0);
			staticobjects[9].Cillinder = new Cillinder(576 - red_with_tape_half_width - red_tape_diagonal, 576 + red_with_tape_half_width + red_tape_diagonal, -red_with_tape_half_width - red_tape_diagonal, red_with_tape_half_width + red_tape_diagonal, 0, red_tape_diagonal + red_with_tape_half_width + red_half_height, 0, 0, 0);
			staticobjects[9].Softness = 0.8f;
			staticobjects[9].sound_bota = sound_pal;

			staticobjects[10] = new StaticGameObject(0, 0);
			staticobjects[10].Cillinder = new Cillinder(422 - red_with_tape_half_width - red_tape_diagonal, 576 + red_with_tape_half_width + red_tape_diagonal, -red_with_tape_half_width - red_tape_diagonal, red_with_tape_half_width + red_tape_diagonal, red_half_height - red_tape_diagonal - red_with_tape_half_width, red_half_height + red_tape_diagonal + red_with_tape_half_width, 0, 0, 0);
			staticobjects[10].Softness = 0.8f;
			staticobjects[10].sound_bota = sound_pal;

			// Slots 11-17 mirror the same structure behind y MAXY: the back piece sits at MAXY +
			// red_poste_height, and the side and top pieces span MAXY to MAXY + red_poste_height.
			staticobjects[11] = new StaticGameObject(0, 0);
			staticobjects[11].Cillinder = new Cillinder(422 - red_with_tape_half_width, 576 + red_with_tape_half_width, GameStates.MAXY + red_poste_height - red_with_tape_half_width, GameStates.MAXY + red_poste_height + red_with_tape_half_width, 0, red_half_height + red_with_tape_half_width, 0, 0, 0);
			staticobjects[11].Softness = 0.4f;
			staticobjects[11].sound_bota = sound_red;

			staticobjects[12] = new StaticGameObject(0, 0);
			staticobjects[12].Cillinder = new Cillinder(422 - red_with_tape_half_width, 422 + red_with_tape_half_width, GameStates.MAXY, GameStates.MAXY + red_poste_height, 0, red_half_height + red_with_tape_half_width, 0, 0, 0);
			staticobjects[12].Softness = 0.4f;
			staticobjects[12].sound_bota = sound_red;

			staticobjects[13] = new StaticGameObject(0, 0);
			staticobjects[13].Cillinder = new Cillinder(576 - red_with_tape_half_width, 576 + red_with_tape_half_width, GameStates.MAXY, GameStates.MAXY + red_poste_height, 0, red_half_height + red_with_tape_half_width, 0, 0, 0);
			staticobjects[13].Softness = 0.4f;
			staticobjects[13].sound_bota = sound_red;

			staticobjects[14] = new StaticGameObject(0, 0);
			staticobjects[14].Cillinder = new Cillinder(422 - red_with_tape_half_width, 576 + red_with_tape_half_width, GameStates.MAXY, GameStates.MAXY + red_poste_height, red_half_height - red_with_tape_half_width, red_half_height + red_with_tape_half_width, 0, 0, 0);
			staticobjects[14].Softness = 0.8f;
			staticobjects[14].sound_bota = sound_red;

			staticobjects[15] = new StaticGameObject(0, 0);
			staticobjects[15].Cillinder = new Cillinder(422 - red_with_tape_half_width - red_tape_diagonal, 422 + red_with_tape_half_width + red_tape_diagonal, GameStates.MAXY - red_with_tape_half_width - red_tape_diagonal, GameStates.MAXY + red_with_tape_half_width + red_tape_diagonal, 0, red_tape_diagonal + red_with_tape_half_width + red_half_height, 0, 0, 0);
			staticobjects[15].Softness = 0.8f;
			staticobjects[15].sound_bota = sound_pal;

			staticobjects[16] = new StaticGameObject(0, 0);
			staticobjects[16].Cillinder = new Cillinder(576 - red_with_tape_half_width - red_tape_diagonal, 576 + red_with_tape_half_width + red_tape_diagonal, GameStates.MAXY - red_with_tape_half_width - red_tape_diagonal, GameStates.MAXY + red_with_tape_half_width + red_tape_diagonal, 0, red_tape_diagonal + red_with_tape_half_width + red_half_height, 0, 0, 0);
			staticobjects[16].Softness = 0.8f;
			staticobjects[16].sound_bota = sound_pal;

			staticobjects[17] = new StaticGameObject(0, 0);
			staticobjects[17].Cillinder = new Cillinder(422 - red_with_tape_half_width - red_tape_diagonal, 576 + red_with_tape_half_width + red_tape_diagonal, GameStates.MAXY - red_with_tape_half_width - red_tape_diagonal, GameStates.MAXY + red_with_tape_half_width + red_tape_diagonal, red_half_height - red_tape_diagonal - red_with_tape_half_width, red_half_height + red_tape_diagonal + red_with_tape_half_width, 0, 0, 0);
			staticobjects[17].Softness = 0.8f;
			staticobjects[17].sound_bota = sound_pal;

			// Stand colliders use Softness 0.6 and the fence sound.
			for (int i = 0; i < tribunas.Length; i++)
			{
				staticobjects[i + GAME_PLAYER_OFF] = new StaticGameObject(0, 0);
				staticobjects[i + GAME_PLAYER_OFF].Cillinder = new Cillinder(tribunas[i][0] - red_with_tape_half_width, tribunas[i][2] - red_with_tape_half_width, tribunas[i][1] + red_with_tape_half_width, tribunas[i][3] + red_with_tape_half_width, 0, tribunas[i][4] + red_with_tape_half_width, 0, 0, 0);
				staticobjects[i + GAME_PLAYER_OFF].Softness = 0.6f;
				staticobjects[i + GAME_PLAYER_OFF].sound_bota = sound_vallas;

			}

			// ListaObjetos builds the list from players, staticobjects, keepers and ball, so it
			// must run after all of them exist.
			lista_objetos = ListaObjetos;
			GameStates.ball = ball;
			GameStates.teams = teams;
			GameStates.mState = 0;

			startGame();
		}

		/// <summary>
		/// Appends one event to the log and, for GAME_END_END, ends the scene. Events whose mapped
		/// code is 0 are dropped before any sound or text. The first event of a turn starts a new
		/// line with the turn number and '#', later ones in the same turn are joined with ';', and
		/// each event is code,player_id,team_id,extra. For example, a goal at turn 120 by player 7
		/// of a team whose team_id is 33, following another event that turn, adds ';1,7,33,'.
		/// </summary>
		public virtual void fireEvent(int event_id, int id, int player_id, String extra)
		{
			int event_id_converted = eventos_correl[event_id];
			if (event_id_converted == 0)
			{
				return;
			}
			// A negative team index, such as the -1 winner passed for a drawn GAME_END, is logged
			// against slot 0.
			if (id < 0)
			{
				id = 0;
			}
			// A whistle sound is queued for every event that reaches the log.
			Sounds.addAudio(sound_pito, 1);
			if (num_eventos_turno > 0)
			{
				eventos_turno.Append(";");
			}
			if (num_eventos_turno == 0)
			{
				eventos_turno.Append("\n");
				eventos_turno.Append(turno);
				eventos_turno.Append("#");
			}

			eventos_turno.Append(event_id_converted);
			eventos_turno.Append(",");
			eventos_turno.Append(player_id);
			eventos_turno.Append(",");
			eventos_turno.Append(teams[id].tprefs.team_id);
			eventos_turno.Append(",");
			eventos_turno.Append(extra);

			num_eventos_turno++;

			// At the very end the team slots are put back so slot 0 is again the club listed first
			// in mData, undoing any odd number of half-time or shoot-out swaps. The log is then
			// parsed, and the scene is flagged finished through end_scene.
			if (event_id == GAME_END_END)
			{
				if (teams[1].tprefs.team_id == mData.teams[0].team_id)
				{
					Team temp = teams[0];
					teams[0] = teams[1];
					teams[1] = temp;
					teams[0].changeIdTeamPenalties(0);
					teams[1].changeIdTeamPenalties(1);
					GameStates.teams = teams;
				}
				if (!hasShowed)
				{
					showEventos();
				}
				end_scene = true;
			}
		}

		/// <summary>
		/// Hands the whole accumulated log text to EventData.parseText.
		/// </summary>
		private void showEventos()
		{
			String s_eventos = eventos_turno.ToString();
			EventData.parseText(s_eventos);
		}

		/// <summary>
		/// Lazily builds the collision list: 20 players, 27 static colliders, 2 keepers and the
		/// ball last, 50 entries in all. Once built, the same array is returned on every later
		/// call.
		/// </summary>
		public virtual StaticGameObject[] ListaObjetos
		{
			get
			{
				if (lista_objetos != null)
				{
					return lista_objetos;
				}
				lista_objetos = new StaticGameObject[players.Length + staticobjects.Length + keepers.Length + 1];

				int k = 0;
				foreach (Player player in players)
				{
					lista_objetos[k] = player;
					k++;
				}
				foreach (StaticGameObject staticobject in staticobjects)
				{
					lista_objetos[k] = staticobject;
					k++;
				}

				foreach (Keeper keeper in keepers)
				{
					lista_objetos[k] = keeper;
					k++;
				}
				lista_objetos[k] = ball;
				k++;

				return lista_objetos;
			}
		}

		/// <summary>
		/// Resets the turn counter and queues GAME_START behind a countdown of zero. The first
		/// updateState therefore switches straight to GAME_START, with the ball on the centre spot,
		/// and the next one runs the kick-off setup.
		/// </summary>
		public virtual void startGame()
		{
			turno = 0;
			game_state = GAME_WAITING;
			game_state_next = GAME_START;
			game_state_wait = 0;

			game_state_ball_x = GameStates.MAXX / 2;
			game_state_ball_y = GameStates.MAXY / 2;

			GameStates.mState = 3;
		}

		/// <summary>
		/// Convenience overload that logs an empty extra field.
		/// </summary>
		private void setNextGameState(int state, float x, float y, int id_team_event, int player_id)
		{
			setNextGameState(state, x, y, id_team_event, player_id, string.Empty);
		}

		/// <summary>
		/// Common entry into every stoppage. It freezes play in GAME_WAITING for game_state_wait
		/// turns, stores where the ball will go and which team restarts, sets player actions for
		/// the pause, logs the event, and clears possession, foul and offside flags. Callers pass
		/// the team that should restart; for GAME_GOAL they pass the scoring team, and the player
		/// loop hands the restart to the other side.
		/// </summary>
		private void setNextGameState(int state, float x, float y, int id_team_event, int player_id, String extra)
		{
			game_state = GAME_WAITING;
			game_state_next = state;
			game_state_wait = 80;

			game_state_ball_x = x;
			game_state_ball_y = y;

			teams[0].player_controlado = null;
			teams[1].player_controlado = null;
			// In a shoot-out the team index is flipped for everything except goals, so the penalty
			// set up by saltarSiguienteTiroPenalty goes to the side opposite _equipo_falta.
			if (GameStates.tanda_penaltis)
			{
				if (state != GAME_GOAL)
				{
					id_team_event = 1 - id_team_event;
				}
			}
			game_state_next_team = id_team_event;

			int winner = -1;

			// At full time the event team becomes the winner, or -1 on a draw, which fireEvent
			// logs as slot 0.
			if (state == GAME_END)
			{
				if (teams[0].goals > teams[1].goals)
				{
					winner = 0;
				}
				else if (teams[0].goals < teams[1].goals)
				{
					winner = 1;
				}
				id_team_event = winner;
			}
			else if (state == GAME_GOAL || state == GAME_YELLOW || state == GAME_DOUBLE_YELLOW || state == GAME_RED)
			{
				// Goals and cards double the pause to 160 turns.
				game_state_wait = game_state_wait * 2;
			}
			// On a goal the scorer celebrates and is credited with it, and the other keeper is
			// charged with a conceded goal. Scoring teammates walk to a point 10 units short of
			// the scorer, so one 50 units away moves 40; a teammate on the same spot celebrates.
			// If the last field touch was not by the scoring side, every teammate celebrates and
			// nobody is credited. The other side stops, and at full time only the winners
			// celebrate.
			foreach (Player player in players)
			{
				if (state == GAME_GOAL)
				{
					if (player._equipo == id_team_event)
					{
						if (GameStates.last_field_player_touch != null && GameStates.last_field_player_touch._equipo == id_team_event)
						{
							if (GameStates.last_field_player_touch.Equals(player))
							{
								player.Action = Player.CELEBRATION;
								player.goles++;
								teams[1 - player._equipo].keeper.goles_encajados++;
							}
							else
							{
								float dx = GameStates.last_field_player_touch.x - player.x;
								float dy = GameStates.last_field_player_touch.y - player.y;
								float mod = Maths.module(dx, dy);
								if (mod > 0)
								{
									dx = dx * (mod - 10) / mod;
									dy = dy * (mod - 10) / mod;
									player.setDestination(player.x + dx, player.y + dy);
								}
								else
								{
									player.Action = Player.CELEBRATION;
								}
							}
						}
						else
						{
							player.Action = Player.CELEBRATION;
						}
					}
					else
					{
						player.Action = Player.STOPPED;
					}
					game_state_next_team = 1 - id_team_event;
				}
				else if (state == GAME_END)
				{
					if (player._equipo == winner)
					{
						player.Action = Player.CELEBRATION;
					}
					else
					{
						player.Action = Player.STOPPED;
					}
				}
				else
				{
					player.Action = Player.STOPPED;
				}
			}


			// Logged after the actions are set; game_state_next already holds the new state, and
			// id_team_event is the winner for GAME_END and the scoring side for goals.
			fireEvent(game_state_next, id_team_event, player_id, extra);

			foreach (Team team in teams)
			{
				foreach (Player player in team.main_players)
				{
					player.has_ball = false;
					player.controled = false;
					player.has_touched_ball = false;
				}
			}
			// Foul and offside flags are cleared here so the same stoppage cannot be raised again
			// once play resumes.
			GameStates.ha_habido_falta = false;
			GameStates.ha_habido_offside = false;
			GameStates._equipo_falta = 0;
			GameStates.player_recibe_falta = null;
			GameStates.player_has_ball = null;

			cleanOffside();

		}

		/// <summary>
		/// Counts down the pause. At zero it enters the queued state, puts the ball at rest on the
		/// ground at the stored restart spot, and clears the foul and offside flags again; entering
		/// GAME_FREEKICK this way also restarts the stall counter.
		/// </summary>
		private void updateStateWaiting()
		{
			game_state_wait--;
			if (game_state_wait <= 0)
			{
				game_state_last = game_state_next;
				game_state = game_state_next;
				if (game_state == GAME_FREEKICK)
				{
					freekick_turns = 0;
				}
				ball.x = game_state_ball_x;
				ball.y = game_state_ball_y;
				ball.destination_x = ball.x;
				ball.destination_y = ball.y;
				ball.z = 0;
				ball.vx = 0;
				ball.vy = 0;
				ball.vz = 0;
				ball.ax = 0;
				ball.ay = 0;

				GameStates.ha_habido_falta = false;
				GameStates.ha_habido_offside = false;
			}
		}

		/// <summary>
		/// Checks open play in priority order: half time, foul, offside, ball over a side line,
		/// ball over an end line, then full time. setNextGS makes sure only the first matching
		/// stoppage is raised in a turn, and the last team to touch the ball is credited with one
		/// turn of possession.
		/// </summary>
		private void updateStatePlaying()
		{
			bool setNextGS = false;
			teams[GameStates.last_team_touch].posesion++;
			// Half time waits for the ball to be in the middle two thirds of the pitch length, but
			// is forced once the overrun passes 10% of turn_half_time; with turn_half_time at
			// 4500, that is turn 4950.
			if (turno > turn_half_time && half == 1)
			{
				if ((ball.y > GameStates.MAXY / 6 && ball.y < GameStates.MAXY * 5 / 6) || turno > turn_half_time + (long)System.Math.Ceiling(turn_half_time * 0.1f))
				{
					setNextGameState(GAME_HALFTIME, GameStates.MAXX / 2, GameStates.MAXY / 2, 0, 0);
					setNextGS = true;
				}
			}
			if (GameStates.ha_habido_falta && !setNextGS)
			{

				// The ball is moved to the foul spot at once, and the same spot is saved for the
				// card states because setNextGameState clears the GameStates foul fields.
				GameStates.ball.x = GameStates.faultPositionX;
				GameStates.ball.y = GameStates.faultPositionY;
				float fault_position_x = GameStates.faultPositionX;
				float fault_position_y = GameStates.faultPositionY;
				player_falta_tarjeta_x = fault_position_x;
				player_falta_tarjeta_y = fault_position_y;
				_equipo_falta_tarjeta = GameStates._equipo_falta;
				bool injury = false;
				// A foul becomes a penalty when it lies between x 250 and 750 and is either within
				// 193 of y 0 by team 1 or at y 1186 or beyond by team 0; the card branch of
				// updateState repeats the same test.
				bool penalty = (fault_position_x >= 250 && fault_position_x <= 750) &&
					((fault_position_y <= 193 && GameStates._equipo_falta == 1) ||
					 (fault_position_y >= 1186 && GameStates._equipo_falta == 0));
				// A result of 1 leads to GAME_YELLOW, or to GAME_DOUBLE_YELLOW if the player is
				// now expulsado, and 2 leads to GAME_RED. Only other results become a plain foul
				// or a penalty here; a carded penalty is resolved later from the saved spot.
				int fault_result = GameStates.player_falta.updateCards(penalty, injury, real_time);
				int next_game_state = GAME_FAULT;
				if (fault_result == 1)
				{
					if (!GameStates.player_falta.expulsado)
					{
						next_game_state = GAME_YELLOW;
					}
					else
					{
						next_game_state = GAME_DOUBLE_YELLOW;
					}
				}
				else if (fault_result == 2)
				{
					next_game_state = GAME_RED;
				}
				else
				{
					next_game_state = GAME_FAULT;
					if (penalty)
					{
						next_game_state = GAME_PENALTY;
						if (GameStates._equipo_falta == 1)
						{
							// Penalty spots are x 500, at y 140 for the y 0 end and at y 1240 for
							// the other end.
							fault_position_x = 500;
							fault_position_y = 140;
						}
						else
						{
							fault_position_x = 500;
							fault_position_y = 1240;
						}
					}
					else
					{
						// Injury is only rolled for a plain foul; hayLesion logs it and may queue
						// a substitution that runs at the next free kick.
						if (GameStates.player_recibe_falta.lesionar())
						{
							hayLesion();
							injury = true;
						}
					}
				}

				// The fouled side restarts, and the fouling player's id is logged.
				setNextGameState(next_game_state, fault_position_x, fault_position_y, 1 - GameStates._equipo_falta, GameStates.player_falta.prefs.id);


				setNextGS = true;
			}
			// An offside counts against the offending team's fueras_de_juego and restarts from the
			// offending player's position for the other side.
			if (GameStates.ha_habido_offside && !setNextGS)
			{
				searchedShooter = false;
				teams[GameStates._equipo_falta].fueras_de_juego++;
				setNextGameState(GAME_OFFSIDE, GameStates.player_falta.x, GameStates.player_falta.y, 1 - GameStates._equipo_falta, GameStates.player_falta.prefs.id);

				setNextGS = true;
			}
			// When the ball crosses a side line, the team that did not touch it last takes a
			// throw-in on that line.
			if (ball.x < 0 || ball.x > GameStates.MAXX)
			{
				if (!setNextGS)
				{
					setNextGameState(GAME_THROWIN, ball.x < 0 ? 0 : GameStates.MAXX, ball.y, 1 - GameStates.last_team_touch, GameStates.last_player_touch.prefs.id);

					setNextGS = true;
				}
			}
			if (ball.y < 0 || ball.y > GameStates.MAXY)
			{
				if (!setNextGS)
				{
					// A crossing between GOAL_MINX and GOAL_MAXX below height 44 is a goal. A ball
					// past y 0 credits slot 0 and one past MAXY credits slot 1, and the restart is
					// always from the centre.
					if (ball.x >= GameStates.GOAL_MINX && ball.x <= GameStates.GOAL_MAXX && ball.z < 44)
					{
						Sounds.addAudio(sound_gol, 1);
						teams[ball.y < 0 ? 0 : 1].goals++;
						teams[ball.y < 0 ? 0 : 1].limitador_tiro_equipo = 0;
						setNextGameState(GAME_GOAL, GameStates.MAXX / 2, GameStates.MAXY / 2, ball.y < 0 ? 0 : 1, GameStates.last_player_touch.prefs.id);
						setNextGS = true;
					}
					else
					{
						// Otherwise the end and the last touch decide. At the y 0 end, a last
						// touch by team 0 gives team 1 a goal kick and a last touch by team 1
						// gives team 0 a corner; the y MAXY end is the mirror. Goal kicks go to
						// the GOALKICK bounds and corners to the corner on the side where the ball
						// left.
						float saque_x; float saque_y;
						if (ball.y < 0)
						{
							if (GameStates.last_team_touch == 0)
							{//PORTERIA
								if (ball.x < GameStates.MAXX / 2)
								{
									saque_x = GameStates.GOALKICK_MINX;
								}
								else
								{
									saque_x = GameStates.GOALKICK_MAXX;
								}
								saque_y = GameStates.GOALKICK_MINY;
								setNextGameState(GAME_GOALKICK, saque_x, saque_y, 1, GameStates.last_player_touch.prefs.id);
								setNextGS = true;
							}
							else
							{
								if (ball.x < GameStates.MAXX / 2)
								{
									saque_x = 0;
								}
								else {
									saque_x = GameStates.MAXX;
								}
								saque_y = 0;

								setNextGameState(GAME_CORNER, saque_x, saque_y, 0, GameStates.last_player_touch.prefs.id);
								setNextGS = true;
							}

						}
						else
						{
							if (GameStates.last_team_touch == 0)
							{
								if (ball.x < GameStates.MAXX / 2)
								{
									saque_x = 0;
								}
								else {
									saque_x = GameStates.MAXX;
								}
								saque_y = GameStates.MAXY;

								setNextGameState(GAME_CORNER, saque_x, saque_y, 1, GameStates.last_player_touch.prefs.id);
								setNextGS = true;
							}
							else
							{
								if (ball.x < GameStates.MAXX / 2)
								{
									saque_x = GameStates.GOALKICK_MINX;
								}
								else
								{
									saque_x = GameStates.GOALKICK_MAXX;
								}
								saque_y = GameStates.GOALKICK_MAXY;
								setNextGameState(GAME_GOALKICK, saque_x, saque_y, 0, GameStates.last_player_touch.prefs.id);
								setNextGS = true;
							}
						}
					}
				}
			}
			// Full time needs 1000 turns past maxturns and then the same middle-zone rule, forced
			// after a 10% overrun. When maxturns is under 10000 the 10% mark comes first, so a
			// 9000-turn match ends at the first check after turn 10000 wherever the ball is.
			if (turno > maxturns + 1000 && !setNextGS)
			{
				if ((ball.y > GameStates.MAXY / 6 && ball.y < GameStates.MAXY * 5 / 6) || turno > maxturns + (long)System.Math.Ceiling(maxturns * 0.1f))
				{
					setNextGameState(GAME_END, GameStates.MAXX / 2, GameStates.MAXY / 2, 0, 0);
					setNextGS = true;
				}
			}
		}

		/// <summary>
		/// Moves the shoot-out on after a kick has been scored or timed out. It ends once the
		/// penalty goal difference exceeds the rounds left, for example 3 against 1 with one round
		/// left. Otherwise the team slots are swapped, a taker is set, the next penalty is queued
		/// from (MAXX/2, 140), and maxturns grows by 400 so the time-outs in updateState keep pace
		/// with the shoot-out.
		/// </summary>
		private void saltarSiguienteTiroPenalty()
		{
			es_penalty_comprobado = false;
			int dif = Maths.abs(teams[0].goals_penalty - teams[1].goals_penalty);
			if (dif > numero_penaltis_restantes)
			{
				fireEvent(GAME_END_END, 0, 0, string.Empty);
			}
			else
			{
				// Once the regulation rounds are used up, each further round keeps the count at
				// one, which gives sudden death.
				if (numero_penaltis_restantes == 0)
				{
					numero_penaltis_restantes = 1;
				}

				// A keeper still holding the ball from the previous kick gets ha_chutado set to 1.
				if (GameStates.teams[0].keeper.hasBall(GameStates.ball))
				{
					GameStates.teams[0].keeper.ha_chutado = 1;
					if (GameStates.teams[0].keeper.hasBall(GameStates.ball))
					{
					}
				}
				if (GameStates.teams[1].keeper.hasBall(GameStates.ball))
				{
					GameStates.teams[1].keeper.ha_chutado = 1;
					if (GameStates.teams[1].keeper.hasBall(GameStates.ball))
					{
					}
				}
				// The slots are swapped on every kick, and changeIdTeamPenalties renumbers each
				// team for its new slot.
				Team temp = teams[0];
				teams[0] = teams[1];
				teams[1] = temp;
				teams[0].changeIdTeamPenalties(0);
				teams[1].changeIdTeamPenalties(1);
				GameStates._equipo_falta = equipo_penalti_chuta;
				// The return value of setLanzadorDePenaltis becomes the last field touch, whose id
				// is logged if the kick is scored.
				GameStates.last_field_player_touch = teams[1 - GameStates._equipo_falta].setLanzadorDePenaltis();

				setNextGameState(GAME_PENALTY, GameStates.MAXX / 2, 140, GameStates._equipo_falta, 0);
				// A round is complete after the kick where equipo_penalti_chuta is 1, so
				// numero_penaltis_restantes drops every second kick.
				if (equipo_penalti_chuta == 1)
				{
					numero_penaltis_restantes--;
				}
				equipo_penalti_chuta++;
				equipo_penalti_chuta %= 2;
				maxturns += 400;
			}
		}
		/// <summary>
		/// Set once the current penalty's ball has crossed an end line, so each kick is judged only
		/// once; saltarSiguienteTiroPenalty clears it.
		/// </summary>
		internal bool es_penalty_comprobado = false;
		/// <summary>
		/// Judges one shoot-out kick while play is running. Once 160 turns have passed since
		/// turno_penalty, the next kick is set up whatever happened. Before that, the first time
		/// the ball passes either end line it counts as scored for slot 0 if it is inside the goal
		/// mouth below height 44; this raises GAME_GOAL, which in turn calls
		/// saltarSiguienteTiroPenalty, while a miss just waits for the 160 turns.
		/// </summary>
		public virtual void updateStateTandaPenaltis()
		{
			if (turno - turno_penalty > 160)
			{
				saltarSiguienteTiroPenalty();
			}
			else
			{
				if (!es_penalty_comprobado)
				{
					if (ball.y < 0 || ball.y > GameStates.MAXY)
					{
						es_penalty_comprobado = true;

						if (ball.x >= GameStates.GOAL_MINX && ball.x <= GameStates.GOAL_MAXX && ball.z < 44)
						{
							teams[0].goals_penalty++;
							setNextGameState(GAME_GOAL, GameStates.MAXX / 2, 140, 0, GameStates.last_field_player_touch.prefs.id);
						}
					}
				}
			}
		}
		/// <summary>
		/// Runs after every updateState but acts only in GAME_FREEKICK. A queued substitution takes
		/// priority and diverts to GAME_PLAYER_OUT, remembering whether to return to a penalty or a
		/// free kick and which team restarts. Otherwise the ball is held still each turn, and on
		/// the first pass of a restart the players are placed and the taker is chosen.
		/// </summary>
		public virtual void updateStateFreekick(bool repartir)
		{

			if (game_state == GAME_FREEKICK)
			{
				if (teams[0].ha_habido_cambio || teams[1].ha_habido_cambio)
				{
					game_state = GAME_PLAYER_OUT;
					teams[0].ha_habido_cambio = false;
					teams[1].ha_habido_cambio = false;
					GameStates.equipo_saca_en_cambios = game_state_next_team;
					if (game_state_last == GAME_PENALTY)
					{
						GameStates.estado_en_cambios = GAME_PENALTY;
					}
					else
					{
						GameStates.estado_en_cambios = GAME_FREEKICK;
					}
				}
				else
				{

					// The ball is kept stationary on every turn until a team's updateInput ends
					// the free kick.
					ball.destination_x = ball.x;
					ball.destination_y = ball.y;
					ball.z = 0;
					ball.vx = 0;
					ball.vy = 0;
					ball.vz = 0;
					ball.ax = 0;
					ball.ay = 0;
					// Throw-ins hold the ball at height 30, and a ball within 40 units of (MAXX/2,
					// 10) or (MAXX/2, MAXY - 10) is moved to 50 units from that end line.
					if (game_state_last == GAME_THROWIN)
					{
						ball.z = 30;
					}
					else if (Maths.module(ball.x, ball.y, GameStates.MAXX / 2, 10) < 40)
					{
						ball.y = 50;
						ball.destination_y = ball.y;
					}
					else if (Maths.module(ball.x, ball.y, GameStates.MAXX / 2, GameStates.MAXY - 10) < 40)
					{
						ball.y = GameStates.MAXY - 50;
						ball.destination_y = ball.y;
					}
					// For restarts other than throw-ins, the formation anchor moves halfway from
					// the ball toward y 0 when team 0 takes it (but not below 10), or halfway
					// toward MAXY when team 1 does (but not above MAXY - 10). A ball at y 400
					// taken by team 0 gives an anchor of 200; throw-ins use the ball's own y.
					if (repartir && !searchedShooter)
					{//REPARTIR JUGADORES TIRO LIBRE INDIRECTO O CORNER
						GameStates.hay_barrera = false;
						float ball_y = ball.y;
						if (game_state_last != GAME_THROWIN)
						{
							if (game_state_next_team == 0)
							{
								ball_y /= 2;
								if (ball_y < 10)
								{
									ball_y = 10;
								}
							}
							else
							{
								ball_y += (GameStates.MAXY - ball_y) / 2;
								if (ball_y > GameStates.MAXY - 10)
								{
									ball_y = GameStates.MAXY - 10;
								}
							}
						}
						posicionarFalta(ball.x, ball_y);

						// After the layout, the defending side is pushed 200 from the ball and the
						// taking side 100.
						separarRadio(200);
					}

					// The taker search runs once per restart and depends on the state that led
					// here. Corners and goal kicks use their own rules. Other non-penalty restarts
					// try a wall only when repartir is set, use the set-piece taker if a wall was
					// built, and otherwise take the nearest player.
					if (game_state_last == GAME_CORNER && !searchedShooter)
					{//REDIMENSION Y REPOSICIONAMIENTO JUGADORES AMBOS EQUIPOS
						separarRadio(100);
						searchCornerLauncher();
						searchedShooter = true;
					}
					else if (game_state_last == GAME_GOALKICK && !searchedShooter)
					{//REDIMENSION Y REPOSICIONAMIENTO JUGADORES AMBOS EQUIPOS
						separarRadio(200);
						setGoalKickLauncher();
						searchedShooter = true;
					}
					else if (game_state_last != GAME_PENALTY && !searchedShooter)
					{//REDIMENSION Y REPOSICIONAMIENTO JUGADORES AMBOS EQUIPOS
						int create_barrera = 0;
						if (repartir)
						{
							create_barrera = crearBarrera();
						}
						separarRadio(100);
						if (create_barrera > 0)
						{
							GameStates.hay_barrera = true;
							searchFaultLauncher();
							searchedShooter = true;
						}
						else
						{
							searchFreekickLauncher();
							searchedShooter = true;
						}
					}
				}
				// The offside pass state is refreshed on every free-kick turn.
				updateOffside();
			}
		}

		/// <summary>
		/// Lines both teams up around (x, y) and refreshes their offside lines. It then sets each
		/// non-expelled player's y to what evitarOffside returns, and finally moves team 0 players
		/// away from any team 1 player closer than 25 by Manhattan distance.
		/// </summary>
		private void posicionarFalta(float x, float y)
		{
			teams[0].posicionarFalta(x, y);
			teams[1].posicionarFalta(x, y);
			teams[0].updateOffsideLine();
			teams[1].updateOffsideLine();
			for (int team = 0; team < 2; team++)
			{
				for (int j = 0; j < 10; j++)
				{
					Player player1 = teams[team].main_players[j];
					if (player1.expulsado)
					{
						continue;
					}
					player1.y = teams[team].evitarOffside(player1, player1.y);
				}
			}
			separarRadioJugores(25, 0);
		}

		/// <summary>
		/// Main per-turn state step. It recomputes the displayed minute, applies the hard and stall
		/// time-outs, runs the handler for the current state, and then calls updateStateFreekick
		/// and both teams' updateState.
		/// </summary>
		public override void updateState()
		{
			num_eventos_turno = 0;
			// real_time is the floor of the played fraction times max_real_time: turn 4500 of 9000
			// with 90 minutes gives 45.
			double percent = (double)turno / (double)maxturns;

			real_time = (int)(System.Math.Floor(percent * max_real_time));

			// Tactics are reviewed each time the minute reaches a new multiple of 15.
			// prev_real_time changes only then, so minute 0 never triggers a review and each of
			// 15, 30, 45 and so on triggers one.
			if (real_time != prev_real_time)
			{
				if (real_time % 15 == 0)
				{
					updateAdvancedTactics(true);
					prev_real_time = real_time;
				}
			}
			bool repartir = false;
			// Hard stop 15000 turns past maxturns, whatever the state.
			if (turno > maxturns + 15000)
			{
				fireEvent(GAME_END_END, 0, 0, string.Empty);
				return;
			}
			// Stall guard: after 1000 turns in any state other than play, including the waiting
			// pause, the ball is lifted and sent toward the centre line with a sideways speed from
			// -5 to 4, and play resumes without a taker.
			if (game_state != GAME_PLAYING)
			{
				freekick_turns++;
				if (freekick_turns > 1000)
				{
					game_state = GAME_PLAYING;
					freekick_turns = 0;
					ball.vz = 10;
					if (ball.y > GameStates.MAXY / 2)
					{
						ball.vy = -10;
					}
					else
					{
						ball.vy = 10;
					}
					ball.vx = RandomNumber.Random.Next(10) - 5;
					searchedShooter = false;
					return;
				}
			}
			if (game_state == GAME_END)
			{
				searchedShooter = false;
				GameStates.teams = teams;
				repartir = false;
				// A draw with the shoot-out enabled queues it with five rounds behind the usual
				// pause; otherwise the final event is logged and the scene ends.
				if (desempate_penaltis && teams[0].goals == teams[1].goals)
				{
					GameStates.tanda_penaltis = true;
					numero_penaltis_restantes = 5;
					setNextGameState(GAME_DESEMPATE_PENALTIS, GameStates.MAXX / 2, 140, 0, 0);
				}
				else
				{
					fireEvent(GAME_END_END, 0, 0, string.Empty);
				}
			}
			else if (game_state == GAME_WAITING)
			{

				updateStateWaiting();
			}
			else if (game_state == GAME_PLAYING)
			{
				searchedShooter = false;
				freekick_turns = 0;
				// Once the shoot-out has started, open play only judges the current penalty.
				if (GameStates.tanda_penaltis)
				{
					updateStateTandaPenaltis();
				}
				else
				{
					updateStatePlaying();
				}

			}
			else if (game_state == GAME_YELLOW || game_state == GAME_DOUBLE_YELLOW || game_state == GAME_RED)
			{
				// After a card the fouling team may move a midfielder into a sent-off defender's
				// slot. The saved foul spot then chooses between a free kick and a penalty for the
				// side that was fouled.
				cambioDefensaExpulsado();
				float fault_position_x = player_falta_tarjeta_x;
				float fault_position_y = player_falta_tarjeta_y;
				int next_game_state = GAME_FAULT;
				if (fault_position_x >= 250 && fault_position_x <= 750)
				{
					if ((fault_position_y <= 193 && _equipo_falta_tarjeta == 1) ||
						 (fault_position_y >= 1186 && _equipo_falta_tarjeta == 0))
					{
						next_game_state = GAME_PENALTY;
						repartir = false;
						if (GameStates._equipo_falta == 1)
						{
							fault_position_x = 500;
							fault_position_y = 140;
						}
						else
						{
							fault_position_x = 500;
							fault_position_y = 1240;
						}
					}
				}
				// game_state_last keeps the card state, so for a plain free kick
				// updateStateFreekick falls into its wall-or-nearest-player branch.
				game_state_last = game_state;
				game_state = next_game_state;
				game_state_next_team = 1 - _equipo_falta_tarjeta;
			}
			else if (game_state == GAME_FAULT)
			{
				// A foul turns into a free kick with player placement enabled, and the foul
				// bookkeeping is cleared now that the restart is set.
				repartir = true;
				GameStates.ha_habido_falta = false;
				GameStates.player_falta = null;
				GameStates.player_recibe_falta = null;
				GameStates._equipo_falta = 0;
				game_state = GAME_FREEKICK;
				freekick_turns = 0;
			}
			else if (game_state == GAME_PENALTY)
			{
				// Counts the penalty for the team in _equipo_falta and places the ball on the spot
				// in front of the goal that game_state_next_team attacks. Every non-expelled
				// player from both sides is then lined up in a staggered group behind the area.
				teams[GameStates._equipo_falta].penaltis++;
				float x_pos = 500;
				float y_direccion = game_state_next_team == 0 ? -1 : 1;
				float y_pos_balon = game_state_next_team == 0 ? 140 : 1240;
				float y_pos_equipo = game_state_next_team == 0 ? 245 : 1135;
				ball.x = x_pos;
				ball.y = y_pos_balon;
				game_state_ball_x = ball.x;
				game_state_ball_y = ball.y;
				int jugador_num = 0;
				foreach (Player player1 in players)
				{
					if (!player1.expulsado)
					{
						// Positions alternate right and left with integer spacing: starting from y
						// 245 for team 0, players 0 to 3 go to x 500, 489, 522, 467 and y 245,
						// 243, 241, 239.
						player1.x = x_pos + 22 * jugador_num / 2 * (jugador_num % 2 == 0 ? 1 : -1);
						player1.y = y_pos_equipo + 4 * jugador_num / 2 * y_direccion;
						player1.Action = Player.STOPPED;
						jugador_num++;
					}
				}
				separarRadio(100);
				if (!searchedShooter)
				{
					searchPenaltyLauncher();
				}
				searchedShooter = true;
				repartir = false;
				GameStates.ha_habido_falta = false;
				GameStates.player_falta = null;
				GameStates.player_recibe_falta = null;
				GameStates._equipo_falta = 0;
				// turno_penalty starts the 160-turn window that the shoot-out uses.
				turno_penalty = turno;
				game_state_last = GAME_PENALTY;
				game_state = GAME_FREEKICK;
				freekick_turns = 0;
			}
			else if (game_state == GAME_CORNER)
			{
				// Corners, throw-ins and offsides become free kicks with player placement enabled;
				// updateStateFreekick picks the taker from game_state_last.
				repartir = true;
				GameStates.ha_habido_falta = false;
				GameStates.player_falta = null;
				GameStates.player_recibe_falta = null;
				GameStates.teams[GameStates._equipo_falta].player_controlado = null;
				GameStates._equipo_falta = 0;
				GameStates.teams[GameStates._equipo_falta].corners++;
				game_state = GAME_FREEKICK;
				freekick_turns = 0;
			}
			else if (game_state == GAME_OFFSIDE)
			{
				repartir = true;

				game_state = GAME_FREEKICK;
				freekick_turns = 0;

				repartir = true;

				GameStates.player_falta = null;
				GameStates.player_recibe_falta = null;
				GameStates.player_falta = null;
				GameStates.player_has_ball = null;
			}
			else if (game_state == GAME_GOALKICK)
			{

				// Goal kicks lay out both teams around the centre, push players clear by 200, and
				// give the ball to the taking side's nearest player.
				posicionarFalta(GameStates.MAXX / 2, GameStates.MAXY / 2);
				repartir = false;
				separarRadio(200);
				if (!searchedShooter)
				{
					setGoalKickLauncher();
				}
				searchedShooter = true;
				game_state = GAME_FREEKICK;
				freekick_turns = 0;
			}
			else if (game_state == GAME_GOAL)
			{

				// In a shoot-out a goal just moves on to the next kick.
				if (GameStates.tanda_penaltis)
				{
					saltarSiguienteTiroPenalty();
					repartir = false;
				}
				else
				{
					// After a goal, tactics are reviewed outside the 15-minute schedule unless
					// minute 89 has been reached, and the match goes back to a kick-off.
					if (real_time < 89)
					{
						updateAdvancedTactics(false);
					}
					game_state = GAME_START;
				}
			}
			else if (game_state == GAME_START)
			{

				// Kick-off layout: team 0 stands in the half with larger y and team 1 in the
				// other, each at half its start depth. When the other side kicks off, team 0 is
				// held at y 840 or beyond and team 1 at MAXY/2 - 150 or less. Then players are
				// spread out, the two kickers are set at the ball, and the keepers are reset.
				searchedShooter = false;
				foreach (Player p in players)
				{
					if (!p.expulsado)
					{
						p.x = p.x_start;
						if (p._equipo == 0)
						{

							p.y = GameStates.MAXY / 2 + (p.y_start / 2);
							if (game_state_next_team == 1 && p.y < 840)
							{
								p.y = 840;
							}

						}
						else
						{

							p.y = p.y_start / 2;
							if (game_state_next_team == 0 && p.y > GameStates.MAXY / 2 - 150)
							{
								p.y = GameStates.MAXY / 2 - 150;
							}

						}
						p._xdest = p.x;
						p._ydest = p.y;
						p.Action = Player.STOPPED;
					}
				}

				separarRadio(100);
				if (!searchedShooter)
				{
					searchStartLauncher();
				}
				searchedShooter = true;
				teams[0].keeper.resetPosition();
				teams[1].keeper.resetPosition();
				repartir = false;
				game_state = GAME_FREEKICK;
				freekick_turns = 0;
			}
			else if (game_state == GAME_THROWIN)
			{

				repartir = true;
				game_state = GAME_FREEKICK;
				freekick_turns = 0;
			}
			else if (game_state == GAME_HALFTIME)
			{
				searchedShooter = false;

				// Half time swaps the two team slots, renumbers them with changeIdTeam,
				// republishes the array in GameStates, lays out a kick-off the same way as
				// GAME_START and sets half to 2. Unlike GAME_START, it does not reset destinations
				// or keepers.
				Team temp = teams[0];
				teams[0] = teams[1];
				teams[1] = temp;
				teams[0].changeIdTeam(0);
				teams[1].changeIdTeam(1);
				GameStates.teams = teams;

				foreach (Player p in players)
				{
					if (!p.expulsado)
					{
						p.x = p.x_start;
						if (p._equipo == 0)
						{
							p.y = GameStates.MAXY / 2 + (p.y_start / 2);
							if (game_state_next_team == 1 && p.y < 840)
							{
								p.y = 840;
							}

						}
						else
						{
							p.y = p.y_start / 2;
							if (game_state_next_team == 0 && p.y > GameStates.MAXY / 2 - 150)
							{
								p.y = GameStates.MAXY / 2 - 150;
							}

						}
						p.Action = Player.STOPPED;
					}
				}

				separarRadio(100);
				if (!searchedShooter)
				{
					searchStartLauncher();
				}
				searchedShooter = true;

				repartir = false;
				game_state = GAME_FREEKICK;
				freekick_turns = 0;
				half = 2;
			}
			else if (game_state == GAME_PLAYER_OUT)
			{
				// programarCambios sends the outgoing players toward a side line; if none was
				// sent, the free kick resumes directly.
				bool hayCambios = programarCambios();
				if (hayCambios)
				{
					game_state = GAME_PLAYER_GOING;
				}
				else
				{
					game_state = GAME_FREEKICK;
					freekick_turns = 0;
				}
			}
			else if (game_state == GAME_PLAYER_GOING)
			{
				// Waits until each outgoing, non-expelled player still listed in id_player_out
				// reports Stopped.
				searchedShooter = false;
				bool allPlayerOut = true;
				for (int i = 0; i < 2; i++)
				{
					foreach (Player player in teams[i].main_players)
					{
						foreach (int id_player_out in teams[i].id_player_out)
						{
							if (id_player_out != 0)
							{
								if (id_player_out == player.prefs.id && !player.expulsado)
								{
									if (!player.Stopped)
									{
										allPlayerOut = false;
									}
								}
							}
						}
					}
				}
				if (allPlayerOut)
				{
					game_state = GAME_PLAYER_IN;
				}
			}
			else if (game_state == GAME_PLAYER_IN)
			{


				// The ball goes back to the stored restart spot and the swaps are applied. Play
				// then returns to the state and kicking team saved when the substitution
				// interrupted the free kick.
				ball.x = game_state_ball_x;
				ball.y = game_state_ball_y;
				realizarCambios();
				game_state = GameStates.estado_en_cambios;
				game_state_next_team = GameStates.equipo_saca_en_cambios;
			}
			else if (game_state == GAME_DESEMPATE_PENALTIS)
			{

				// Sets up the first shoot-out kick.
				saltarSiguienteTiroPenalty();
			}
			// Runs on every call that gets past the time-outs, so the free-kick handling also runs
			// on the same turn a restart handler switches to GAME_FREEKICK.
			updateStateFreekick(repartir);
			teams[0].updateState(ball);
			teams[1].updateState(ball);
		}

		/// <summary>
		/// Builds a defensive wall for a free kick and returns its size, or 0 when there is none.
		/// The goal is taken as (MAXX/2, 0) when team 0 takes the kick and (MAXX/2, MAXY)
		/// otherwise. Within 564 units, the count is ceil(6·|sin|) of the angle from the goal to
		/// the ball, minus one for each 64 units beyond 180: a kick straight in front at 300 gives
		/// 6 - 1 = 5 players.
		/// </summary>
		private int crearBarrera()
		{
			int j = 0;

			float x_porteria = GameStates.MAXX / 2;
			float y_porteria;

			if (game_state_next_team == 0)
			{
				y_porteria = 0;
			}
			else
			{
				y_porteria = GameStates.MAXY;
			}
			float mod = ball.getDistance(x_porteria, y_porteria);
			if (mod <= 564)
			{
				float ang = (float)System.Math.Atan2(ball.y - y_porteria, ball.x - x_porteria);
				j = (int)(System.Math.Ceiling(System.Math.Abs(System.Math.Sin(ang) * 6f)));
				// At 564 units the reduction reaches 6, so even a kick straight in front gets no
				// wall.
				if (mod > 180)
				{
					int k = (int)System.Math.Floor(mod - 180) / 64;
					j -= k;
				}
				if (j > 0)
				{
					// Wall members come from the defending side through getPlayerAlejados. The
					// line is centred on a point 140 from the ball toward the goal and runs
					// perpendicular to that direction, with 20 units between players.
					Player[] jugadores_barrera = teams[1 - game_state_next_team].getPlayerAlejados(j);

					float distancia_jugador = 20;
					float distancia_final = distancia_jugador * 7;
					ang = (float)System.Math.Atan2(y_porteria - ball.y, x_porteria - ball.x);
					float xfinal = ball.x + distancia_final * (float)System.Math.Cos(ang);
					float yfinal = ball.y + distancia_final * (float)System.Math.Sin(ang);
					ang = (float)System.Math.Atan2(-(x_porteria - ball.x), y_porteria - ball.y);
					float dist_total = (j - 1) * distancia_jugador;
					xfinal -= dist_total / 2 * (float)System.Math.Cos(ang);
					yfinal -= dist_total / 2 * (float)System.Math.Sin(ang);
					for (int i = 0; i < jugadores_barrera.Length; i++)
					{
						jugadores_barrera[i].x = xfinal;
						jugadores_barrera[i].y = yfinal;
						jugadores_barrera[i].setDestination(jugadores_barrera[i].x, jugadores_barrera[i].y);
						jugadores_barrera[i].Action = Player.STOPPED;

						xfinal += distancia_jugador * (float)System.Math.Cos(ang);
						yfinal += distancia_jugador * (float)System.Math.Sin(ang);
					}
				}
			}
			return j;
		}

		/// <summary>
		/// Clears space round the ball: the defending side out to radio and the taking side to half
		/// of it.
		/// </summary>
		private void separarRadio(float radio)
		{
			separarRadio(radio, 1 - game_state_next_team);
			separarRadio(radio / 2, game_state_next_team);
		}
		/// <summary>
		/// Any player of the team whose Manhattan distance to the ball is under radio is moved to
		/// exactly radio from the ball along the same bearing, clamped to the field, and stopped
		/// there. A player 60 units straight ahead with radio 100 ends up 100 away.
		/// </summary>
		private void separarRadio(float radio, int id_equipo)
		{
			foreach (Player player1 in teams[id_equipo].main_players)
			{
				if (player1.getManhatanDistance(ball) < radio)
				{
					float ang = (float)System.Math.Atan2(player1.y - ball.y, player1.x - ball.x);
					player1.x = ball.x + radio * (float)System.Math.Cos(ang);
					player1.y = ball.y + radio * (float)System.Math.Sin(ang);
					if (player1.x < 0)
					{
						player1.x = 0;
					}
					if (player1.x >= GameStates.MAXX)
					{
						player1.x = GameStates.MAXX;
					}
					if (player1.y < 0)
					{
						player1.y = 0;
					}
					if (player1.y >= GameStates.MAXY)
					{
						player1.y = GameStates.MAXY;
					}
					player1.setDestination(player1.x, player1.y);
					player1.Action = Player.STOPPED;
				}
			}
		}
		/// <summary>
		/// Moves each non-expelled player of id_equipo who is within Manhattan radius of a
		/// non-expelled opponent to radio away from that opponent. The direction is the player's
		/// own bearing from the ball, the result is clamped to the field, and only the given team
		/// moves.
		/// </summary>
		private void separarRadioJugores(float radio, int id_equipo)
		{
			foreach (Player player1 in teams[id_equipo].main_players)
			{
				if (player1.expulsado)
				{
					continue;
				}
				foreach (Player player2 in teams[1 - id_equipo].main_players)
				{
					if (player2.expulsado)
					{
						continue;
					}
					if (player1.getManhatanDistance(player2) < radio)
					{
						float ang = (float)System.Math.Atan2(player1.y - ball.y, player1.x - ball.x);
						player1.x = player2.x + radio * (float)System.Math.Cos(ang);
						player1.y = player2.y + radio * (float)System.Math.Sin(ang);
						if (player1.x < 0)
						{
							player1.x = 0;
						}
						if (player1.x >= GameStates.MAXX)
						{
							player1.x = GameStates.MAXX;
						}
						if (player1.y < 0)
						{
							player1.y = 0;
						}
						if (player1.y >= GameStates.MAXY)
						{
							player1.y = GameStates.MAXY;
						}
						player1.setDestination(player1.x, player1.y);
						player1.Action = Player.STOPPED;
					}
				}
			}
		}

		/// <summary>
		/// Resets both keepers and gives the ball to the kicking team's LanzadorDePenaltis, or to
		/// its nearest player when that is null.
		/// </summary>
		private void searchPenaltyLauncher()
		{
			teams[0].keeper.resetPosition();
			teams[1].keeper.resetPosition();
			Player launcher = teams[game_state_next_team].LanzadorDePenaltis;
			if (launcher != null)
			{
				FreeKickLauncher = launcher;
			}
			else
			{
				searchFreekickLauncher();
			}
		}
		/// <summary>
		/// Same choice using LanzadorDeFaltas, used when a wall was built.
		/// </summary>
		private void searchFaultLauncher()
		{
			Player launcher = teams[game_state_next_team].LanzadorDeFaltas;
			if (launcher != null)
			{
				FreeKickLauncher = launcher;
			}
			else
			{
				searchFreekickLauncher();
			}
		}

		/// <summary>
		/// Kick-off pair: the nearest player stands 10 to the left of the ball facing EAST, and the
		/// second nearest 5 to the right facing WEST.
		/// </summary>
		private void searchStartLauncher()
		{
			Player launcher1 = teams[game_state_next_team].getNearestPlayerBall(ball);
			launcher1.x = ball.x - 10;
			launcher1.y = ball.y;
			launcher1.setDestination(ball.x - 10, ball.y);
			launcher1.Action = Player.STOPPED;
			launcher1.Direction = Player.EAST;

			Player launcher2 = teams[game_state_next_team].get2ndNearestPlayerBall(ball, launcher1);
			launcher2.x = ball.x + 5;
			launcher2.y = ball.y;
			launcher2.setDestination(ball.x + 5, ball.y);
			launcher2.Action = Player.STOPPED;
			launcher2.Direction = Player.WEST;

		}
		/// <summary>
		/// Same choice using LanzadorDeCorners.
		/// </summary>
		private void searchCornerLauncher()
		{
			Player launcher = teams[game_state_next_team].LanzadorDeCorners;
			if (launcher != null)
			{
				FreeKickLauncher = launcher;
			}
			else
			{
				searchFreekickLauncher();
			}
		}
		/// <summary>
		/// Fallback taker: the kicking team's player nearest the ball.
		/// </summary>
		private Player searchFreekickLauncher()
		{
			Player res = FreeKickLauncher = teams[game_state_next_team].getNearestPlayerBall(ball);
			return res;
		}
		/// <summary>
		/// Goal kicks go to the nearest player, who is given the ball, and the ball is flagged
		/// waiting_to_shoot before the setter runs.
		/// </summary>
		private void setGoalKickLauncher()
		{
			Player launcher = teams[game_state_next_team].getNearestPlayerBall(ball);
			launcher.has_ball = true;
			ball.waiting_to_shoot = true;
			FreeKickLauncher = launcher;
		}

		/// <summary>
		/// Assigning a taker puts them one unit off the ball on both axes, stops them, and makes
		/// them the team's controlled player with the ball. The previously controlled player, and
		/// any keeper holding the ball, is released by setting ha_chutado to 10, and the taker is
		/// passed to GameStates.setLastTeamTouch. For throw-ins the ball is set to wait for the
		/// throw, the taker faces into the pitch, and the second nearest teammate is moved 80 away
		/// along its bearing.
		/// </summary>
		private Player FreeKickLauncher
		{
			set
			{
				value.x = ball.x + 1;
				value.y = ball.y + 1;
				value.setDestination(ball.x + 1, ball.y + 1);
				value.Action = Player.STOPPED;
				if (!(value == teams[game_state_next_team].player_controlado))
				{
					if (teams[game_state_next_team].player_controlado != null)
					{
						teams[game_state_next_team].player_controlado.ha_chutado = 10;
						teams[game_state_next_team].player_controlado.controled = false;
						teams[game_state_next_team].player_controlado.has_ball = false;
					}
				}
				if (teams[game_state_next_team].keeper.hasBall(GameStates.ball))
				{
					teams[game_state_next_team].keeper.ha_chutado = 10;
					if (teams[game_state_next_team].keeper.hasBall(GameStates.ball))
					{
					}
				}
				teams[game_state_next_team].player_controlado = value;
				value.controled = true;
				value.has_ball = true;
				value.ha_chutado = 0;
				value.ha_perdido_balon = 0;
				GameStates.player_has_ball = value;
				value.hasBall(GameStates.ball);
				if (!value.hasBall(GameStates.ball))
				{
				}
				if (game_state_last == GAME_THROWIN)
				{
					ball.setWaitingBandOut();
					if (ball.x < GameStates.MAXX / 2)
					{
						value.Direction = Player.EAST;
					}
					else
					{
						value.Direction = Player.WEST;
					}
					value.Action = Player.WAIT_BAND;
					Player player = teams[game_state_next_team].get2ndNearestPlayerBall(ball, value);
					if (player != null)
					{
						float ang = (float)System.Math.Atan2(player.y - value.y, player.x - value.x);
						player.x = value.x + 80 * (float)System.Math.Cos(ang);
						player.y = value.y + 80 * (float)System.Math.Sin(ang);
						player.setDestination(player.x, player.y);
						player.Action = Player.STOPPED;
					}
				}
				GameStates.setLastTeamTouch(value, true);
			}
		}

		/// <summary>
		/// Lets both teams review tactics before minute 89. A Team.updateAdvancedTactics result of
		/// 1 or 3 logs a tactic change and 2 or 3 logs a formation change, with the new id as the
		/// extra field.
		/// </summary>
		public virtual void updateAdvancedTactics(bool time_search)
		{
			if (real_time < 89)
			{
				int changes0 = teams[0].updateAdvancedTactics(time_search, teams[1].goals, real_time);
				int changes1 = teams[1].updateAdvancedTactics(time_search, teams[0].goals, real_time);
				if (changes0 == 1 || changes0 == 3)
				{
					fireEvent(GAME_TACTIC_CHANGE, 0, 0, string.Empty + teams[0].id_tactica);
				}
				if (changes0 == 2 || changes0 == 3)
				{
					fireEvent(GAME_FORMATION_CHANGE, 0, 0, string.Empty + teams[0].id_formation);
				}
				if (changes1 == 1 || changes1 == 3)
				{
					fireEvent(GAME_TACTIC_CHANGE, 1, 0, string.Empty + teams[1].id_tactica);
				}
				if (changes1 == 2 || changes1 == 3)
				{
					fireEvent(GAME_FORMATION_CHANGE, 1, 0, string.Empty + teams[1].id_formation);
				}
			}
		}

		/// <summary>
		/// First step of a substitution. For each id_player_out slot, while changes remain, it
		/// looks for a non-expelled starter with that id and an unused substitute matching
		/// id_player_in at the same index. Each match is logged, uses up one change and sends the
		/// starter just beyond the nearer side line. Slots with no match are cleared, and when no
		/// changes remain the slots from the current index up to index 2 are cleared. Returns true
		/// if any player was sent walking.
		/// </summary>
		public virtual bool programarCambios()
		{
			bool avisar_seguir = false;
			for (int j = 0; j < 2; j++)
			{
				int i = 0;
				bool there_is_player_in = false;
				foreach (int id_player_out in teams[j].id_player_out)
				{
					if (teams[j].cambios_restantes > 0)
					{
						there_is_player_in = false;
						if (id_player_out != 0)
						{
							foreach (Player player_out in teams[j].main_players)
							{
								if (id_player_out == player_out.prefs.id && !player_out.expulsado)
								{
									foreach (Player player_in in teams[j].suplentes)
									{
										if (player_in != null)
										{
											if (teams[j].id_player_in != null && teams[j].id_player_in[i] == player_in.prefs.id)
											{
												if (!player_in.sustituido)
												{
													fireEvent(GAME_PLAYER_OUT, j, id_player_out, string.Empty);
													there_is_player_in = true;
													avisar_seguir = true;
													teams[j].cambios_restantes--;
													if (player_out.x > GameStates.MAXX / 2)
													{
														player_out.setDestination(GameStates.MAXX + 10, player_out.y);
													}
													else
													{
														player_out.setDestination(-10, player_out.y);
													}
												}
											}
										}
									}
								}
							}
							// A slot with no matching pair is cleared so GAME_PLAYER_GOING does
							// not wait on it.
							if (!there_is_player_in)
							{
								teams[j].id_player_out[i] = 0;
							}
						}
					}
					else
					{
						for (; i < 3; i++)
						{
							teams[j].id_player_out[i] = 0;
							teams[j].id_player_in[i] = 0;
						}
					}
					i++;
				}
			}

			return avisar_seguir;
		}
		/// <summary>
		/// Second step of a substitution: swaps each matched starter with its substitute in the
		/// team arrays and in the scene-wide players array. The incoming player is passed the
		/// outgoing one through changePlayer, while the outgoing one is marked sustituido and has
		/// changePlayer called with 10000, 700. The log records the incoming id with the outgoing
		/// id, the new lineup and the substitute's former lineup. Every slot is cleared afterwards,
		/// matched or not.
		/// </summary>
		public virtual void realizarCambios()
		{
			for (int k = 0; k < 2; k++)
			{
				int i = 0;
				foreach (int id_player_out in teams[k].id_player_out)
				{
					if (id_player_out != 0)
					{
						for (int j = 0; j < teams[k].main_players.Length; j++)
						{
							if (id_player_out == teams[k].main_players[j].prefs.id)
							{
								if (!teams[k].main_players[j].expulsado)
								{
									int id_player_in = teams[k].id_player_in[i];
									for (int h = 0; h < teams[k].suplentes.Length; h++)
									{
										if (id_player_in == teams[k].suplentes[h].prefs.id)
										{
											if (!teams[k].suplentes[h].sustituido)
											{

												Player jugador_temporal = teams[k].main_players[j];
												// lineup is the substitute's own lineup before the
												// swap, kept for the log.
												int lineup = teams[k].suplentes[h].prefs.lineup;
												teams[k].main_players[j] = teams[k].suplentes[h];
												teams[k].suplentes[h] = jugador_temporal;

												teams[k].suplentes[h].sustituido = true;

												teams[k].main_players[j].changePlayer(jugador_temporal);
												teams[k].suplentes[h].changePlayer(10000, 700, 0, 0, 0);

												teams[k].main_players[j].prefs.updateAverages(teams[k].formation.positions[teams[k].main_players[j].prefs.lineup]);

												// players is the array that physics and AI iterate,
												// so its entry for the outgoing id must be replaced
												// as well.
												for (int n = 0; n < players.Length; n++)
												{
													if (players[n].prefs.id == id_player_out)
													{
														players[n] = teams[k].main_players[j];
														break;
													}
												}
												// With max_real_time 90 and a change at minute 60,
												// the incoming player is credited 30 minutes and the
												// outgoing one 60.
												teams[k].main_players[j].minutos = (int)(max_real_time - real_time);
												teams[k].suplentes[h].minutos = (int)real_time;

												fireEvent(
													 GAME_PLAYER_IN,
													 k,
													 id_player_in,
													 id_player_out + "," + teams[k].main_players[j].prefs.lineup
													 + "," + lineup
												);


												// The slot is cleared once the swap is done, and
												// break ends the substitute search for it.
												teams[k].id_player_out[i] = 0;
												teams[k].id_player_in[i] = 0;
												teams[k].var_dump();
												break;
											}
										}
									}
								}
								break;
							}
						}
					}

					teams[k].id_player_out[i] = 0;
					teams[k].id_player_in[i] = 0;
					i++;
				}
			}
		}

		/// <summary>
		/// Handles an injury to the fouled player: logs it with semanas_lesion as the extra field
		/// and moves the fouler 25 back in y. If a change is left, the best-scoring substitute is
		/// queued in slot 0 and ha_habido_cambio is raised, so the next free kick diverts into
		/// substitutions. Otherwise the injured player is marked expulsado, stopped and moved to
		/// 10000, 700.
		/// </summary>
		public virtual void hayLesion()
		{
			Player jugador_lesionado = GameStates.player_recibe_falta;
			fireEvent(GAME_INJURY, jugador_lesionado._equipo, jugador_lesionado.prefs.id, string.Empty + jugador_lesionado.semanas_lesion);
			GameStates.player_falta.y = GameStates.player_falta.y - 25;
			if (teams[jugador_lesionado._equipo].cambios_restantes > 0)
			{
				int id_player_in = 0;
				float mejor_media = -1;
				foreach (Player player1 in teams[jugador_lesionado._equipo].suplentes)
				{
					if (player1 != null)
					{
						// A substitute's score is its average at the injured player's formation
						// position, plus 50 for the same role and 100 when its default_pos equals
						// the injured player's playing_pos; an average of 60 with the same role
						// scores 110.
						float media1 = player1.prefs.medias[teams[player1._equipo].formation.positions[jugador_lesionado.prefs.lineup]];
						if (player1._rol == jugador_lesionado._rol)
						{
							media1 += 50;
						}
						if (player1.prefs.default_pos == jugador_lesionado.prefs.playing_pos)
						{
							media1 += 100;
						}
						if (media1 > mejor_media && !player1.sustituido)
						{
							mejor_media = media1;
							id_player_in = player1.prefs.id;
						}
						if (id_player_in != 0)
						{
							teams[jugador_lesionado._equipo].ha_habido_cambio = true;
							teams[jugador_lesionado._equipo].id_player_out[0] = jugador_lesionado.prefs.id;
							teams[jugador_lesionado._equipo].id_player_in[0] = id_player_in;
						}
					}
				}
			}
			else
			{
				GameStates.player_recibe_falta.expulsado = true;
				GameStates.player_recibe_falta.vx = 0;
				GameStates.player_recibe_falta.vy = 0;
				GameStates.player_recibe_falta.vz = 0;
				GameStates.player_recibe_falta.x = 10000;
				GameStates.player_recibe_falta.y = 700;
			}
			GameStates.player_recibe_falta = null;
		}

		/// <summary>
		/// Refreshes the offside pass state for both teams during free kicks; cleanOffside does the
		/// same with the reset flag on every stoppage.
		/// </summary>
		public virtual void updateOffside()
		{
			teams[0].updateOffsidePase();
			teams[1].updateOffsidePase();
		}
		public virtual void cleanOffside()
		{
			teams[0].updateOffsidePase(true);
			teams[1].updateOffsidePase(true);
		}

		/// <summary>
		/// Routes control input: none during the pause, both teams in open play, and only the
		/// kicking side during a free kick. Each call can replace game_state with the team's return
		/// value; apart from the stall guard in updateState, this is the only route in this class
		/// by which a set piece goes back to GAME_PLAYING.
		/// </summary>
		public override void updateInput()
		{
			if (game_state == SceneGame.GAME_WAITING)
			{

				return;
			}
			if (game_state == GAME_PLAYING)
			{
				game_state = teams[0].updateInput(ball, game_state, game_state_last, game_state_next_team, turno);
				game_state = teams[1].updateInput(ball, game_state, game_state_last, game_state_next_team, turno);
			}
			else if (game_state == GAME_FREEKICK && game_state_next_team == 0)
			{
				game_state = teams[0].updateInput(ball, game_state, game_state_last, game_state_next_team, turno);
			}
			else if (game_state == GAME_FREEKICK && game_state_next_team == 1)
			{
				game_state = teams[1].updateInput(ball, game_state, game_state_last, game_state_next_team, turno);
			}
		}
		/// <summary>
		/// On even turns of open play, repositions both teams, around the centre while a keeper
		/// holds the ball and around the ball otherwise, then refreshes the offside lines.
		/// </summary>
		public override void updateAI()
		{
			if (game_state == SceneGame.GAME_WAITING)
			{
				return;
			}

			if (game_state == GAME_PLAYING && turno % 2 == 0)
			{
				bool cogido = teams[0].keeper.hasBall(GameStates.ball) || teams[1].keeper.hasBall(GameStates.ball);
				if (cogido)
				{
					teams[0].posicionar(GameStates.MAXX / 2, GameStates.MAXY / 2, false);
					teams[1].posicionar(GameStates.MAXX / 2, GameStates.MAXY / 2, false);
				}
				else
				{
					teams[0].posicionar(ball.x, ball.y, false);
					teams[1].posicionar(ball.x, ball.y, false);
				}
				teams[0].updateOffsideLine();
				teams[1].updateOffsideLine();
			}
		}
		/// <summary>
		/// The ball is updated on every call against the collision list; referees, players and
		/// keepers are updated on even turns only, and stopped players turn to face the ball.
		/// During the pause, keepers update before players and nobody is pushed. In other states
		/// players update first, then keepers, then all commits, then pushes through empujado, and
		/// finally each team's physics.
		/// </summary>
		public override void updatePhysics()
		{
			ball.updateStatus(turno, lista_objetos);

			if (turno % 2 == 0)
			{
				//Referees updated here
				foreach (Referee referee in referees)
				{
					referee.updateStatus(turno, game_state, game_state_next);
					referee.commitStatus(turno);
				}

				if (game_state == GAME_WAITING)
				{
					foreach (Keeper keeper in keepers)
					{
						keeper.updateStatus(turno, ball, game_state);
					}
					foreach (Player player in players)
					{
						if (player._action == Player.STOPPED)
						{
							player.Direction = player.getDirection(
								 (int)(ball.x - player.x),
								 (int)(ball.y - player.y)
							);
						}
						player.updateStatus(turno);
					}
					foreach (Player player in players)
					{
						player.commitStatus(turno, game_state);
					}
				}
				else
				{
					foreach (Player player in players)
					{
						if (player._action == Player.STOPPED)
						{
							player.Direction = player.getDirection(
								 (int)(ball.x - player.x),
								 (int)(ball.y - player.y)
							);
						}
						player.updateStatus(turno);
					}
					foreach (Keeper keeper in keepers)
					{
						keeper.updateStatus(turno, ball, game_state);
					}
					foreach (Player player in players)
					{
						player.commitStatus(turno, game_state);
					}
					foreach (Player player in players)
					{
						player.empujado();
					}
					teams[0].updatePhysics(ball, game_state, game_state_next_team);
					teams[1].updatePhysics(ball, game_state, game_state_next_team);
				}
			}
		}
		/// <summary>
		/// On even turns, clamps negative energia to 0 for both keepers and all 20 starters, then
		/// advances turno for the whole scene. The visiting order changes with the half and the
		/// shoot-out, but both slots are covered each time.
		/// </summary>
		public override void updateAnimations()
		{
			if (turno % 2 == 0)
			{
				for (int i = 0; i < 2; i++)
				{
					int next_team = i;
					if (half == 2)
					{
						next_team = 1 - i;
					}
					if (GameStates.tanda_penaltis)
					{
						next_team = (i + (1 - equipo_penalti_chuta)) % 2;
					}
					if (teams[next_team].keeper.prefs.energia < 0)
					{
						teams[next_team].keeper.prefs.energia = 0;
					}
					for (int j = 0; j < 10; j++)
					{
						if (teams[next_team].main_players[j].prefs.energia < 0)
						{
							teams[next_team].main_players[j].prefs.energia = 0;
						}
					}

				}
			}
			turno++;
		}

		/// <summary>
		/// Counts non-expelled players within 50 units of the ball.
		/// </summary>
		private int contarJugadoresCercaBalon()
		{
			int contador = 0;
			foreach (Player p in players)
			{
				if (p.expulsado)
				{
					continue;
				}
				float dist = Maths.module(p.x, p.y, ball.x, ball.y);
				if (dist < 50)
				{
					contador++;
				}
			}
			return contador;
		}
		/// <summary>
		/// When the sent-off fouler is a defender outside lineup 0, finds the non-expelled
		/// midfielder with the best average for the defender's formation position and swaps their
		/// two main_players entries. The midfielder then holds the defender's slot and is passed
		/// the expelled player through changePlayer, while the expelled player moves to the
		/// midfielder's slot. The change is logged as GAME_EXPULSION_CHANGE with both ids and both
		/// lineups.
		/// </summary>
		private void cambioDefensaExpulsado()
		{
			if (GameStates.player_falta.expulsado)
			{
				if (GameStates.player_falta._rol == DemarcacionType.DEF && GameStates.player_falta.prefs.lineup != 0)
				{
					float mejor_media = -1;
					int indice_cambio = -1;
					int indice_i = 0;
					int id_equipo = GameStates.player_falta._equipo;
					foreach (Player player1 in teams[id_equipo].main_players)
					{
						if (player1 != null && player1._rol == DemarcacionType.MED && !player1.expulsado)
						{
							float media1 = player1.prefs.medias[teams[id_equipo].formation.positions[GameStates.player_falta.prefs.lineup]];
							if (media1 > mejor_media)
							{
								mejor_media = media1;
								indice_cambio = indice_i;
							}
						}
						indice_i++;
					}
					if (indice_cambio != -1)
					{
						indice_i = 0;
						for (; indice_i < teams[id_equipo].main_players.Length; indice_i++)
						{
							if (teams[id_equipo].main_players[indice_i].prefs.id == GameStates.player_falta.prefs.id)
							{
								Player jugador_temporal = teams[id_equipo].main_players[indice_i];
								int lineup = teams[id_equipo].main_players[indice_cambio].prefs.lineup;
								teams[id_equipo].main_players[indice_i] = teams[id_equipo].main_players[indice_cambio];
								teams[id_equipo].main_players[indice_cambio] = jugador_temporal;

								teams[id_equipo].main_players[indice_i].changePlayer(jugador_temporal);
								teams[id_equipo].main_players[indice_cambio].changePlayer(10000, 700, 0, 0, 0);

								teams[id_equipo].main_players[indice_i].prefs.updateAverages(teams[id_equipo].formation.positions[teams[id_equipo].main_players[indice_i].prefs.lineup]);

								fireEvent(
									 GAME_EXPULSION_CHANGE,
									 id_equipo,
									 teams[id_equipo].main_players[indice_i].prefs.id,
										teams[id_equipo].main_players[indice_cambio].prefs.id + "," + teams[id_equipo].main_players[indice_i].prefs.lineup
										+ "," + lineup);
								break;
							}
						}
					}
				}
			}
		}

	}
}
