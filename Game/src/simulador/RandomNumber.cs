/*
 * Keeps one shared System.Random seeded from Semilla. The getter creates it on first use and
 * counts reads in lastRandom, and reset restarts the sequence.
 */
using System;

namespace simulador
{
	public class RandomNumber
	{
		private static long semilla;

		public static double lastRandom;

		public RandomNumber( )
		{
			
		}

		private static System.Random rnd = null;

		public static int Semilla
		{
			set
			{
				semilla = value;
			}
		}

		public static Random Random
		{ 
			get
			{ 
				if (rnd == null)
					rnd = new System.Random((int) semilla);
				lastRandom++;
				return rnd;
			}
		}

		public static void reset()
		{
			lastRandom = 0d;
			rnd = new System.Random((int) semilla);
		}
    }
}
