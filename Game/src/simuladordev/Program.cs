/*
 * Runs a match. Main parses the input, seeds the shared generator with the match id, then builds
 * and starts the scene. After that, each nextTurn call advances one turn and returns false once
 * the scene ends, so Main must have produced a scene first.
 */
using System;

using simulador;



namespace simuladordev
{
    public class Program
    {
		public static MatchData md;
		public static TeamPreferences t0;
		public static TeamPreferences t1;
		public static SceneGame scn = null;
 
        public static void Main(string input_data, int minutos )
        {
			GameStates.reset();
			scn = null;

			try
			{
				md = ParseXML.getMatchData(input_data);
			}
			catch (System.Exception)
			{
			}

			if ( md == null )
            {
				return;
			}

			RandomNumber.Semilla = md.id;
			RandomNumber.reset();	

			t0 = md.teams[0];
			t1 = null;

			
			if ( md.teams.Length > 1 )
			{
				t1 = md.teams[1];
			}
			else
			{
				return;
			}

			bool debug = false;
			if ( md.tipo == 3 || md.tipo == 2 )
				debug = true;

			scn = new SceneGame( t0, t1, minutos, md, debug );

			scn.startScene();
			
			// When team 1 is flagged as visitor, the two teams swap places, and changeIdTeam
			// renumbers each one to match its new index.
			if (GameStates.teams[1].tprefs.visitor)
			{
				Team home = GameStates.teams[0];
				GameStates.teams[0] = GameStates.teams[1];
				GameStates.teams[1] = home;

				GameStates.teams[0].changeIdTeam(0);
				GameStates.teams[1].changeIdTeam(1);
			}
		}

		
		public static bool nextTurn()
		{

			scn.procesarNextTurno();

			if (scn.end_scene)
				return false;

			return true;
		}

	}
}
