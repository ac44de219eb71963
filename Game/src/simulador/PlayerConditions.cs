/*
 * Evaluates a chain of yes/no tests about one player against the shared match state in GameStates.
 * Each test ANDs its outcome into resultado and returns the same object, so calls chain fluently
 * and the final answer is read from resultado. A false result sticks until reset, so reset must
 * start every new chain on a reused instance. Rival tests look at the opposing team's
 * player_controlado. Distance tests compare against the per-role thresholds in
 * PlayersFilter.distancias_dermarque. Zone and column indices are mirrored for team 0, so the same
 * index names the same relative band for both teams.
 */
using System;

namespace simulador
{
	public class PlayerConditions
	{  
		/// <summary>
		/// Shared generator from RandomNumber, so draws made here advance the same seeded sequence
		/// as the rest of the simulation.
		/// </summary>
		internal System.Random r;
		public Player p;
		/// <summary>
		/// Running conjunction of every test since the last reset; it starts true, so an empty
		/// chain passes.
		/// </summary>
		public bool resultado = true;
		
		public PlayerConditions( Player p )
		{ 
			resultado = true;
			this.p = p;
			r = RandomNumber.Random;
		}

		public virtual PlayerConditions reset()
		{
			resultado = true;
			return this;
		}
		
		public virtual PlayerConditions hasBall()
		{ 
			resultado = resultado && p.hasBall(GameStates.ball);
			return this;
		}

		public virtual PlayerConditions rivalHasBall()
		{ 
			// 1 - _equipo maps team 0 to 1 and team 1 to 0, selecting the opponents.
			Player rival = GameStates.teams[1-p._equipo].player_controlado;
			resultado = resultado && rival.hasBall(GameStates.ball);
			return this;
		}

		public virtual PlayerConditions rivalNotKeeper()
		{ 
			Player rival = GameStates.teams[1-p._equipo].player_controlado;
			resultado = resultado && rival.instanceType != Player.INSTANCE_KEEPER;
			return this;
		}

		public virtual PlayerConditions random(int prob)
		{ 
			// The draw is taken even when resultado is already false, so every call consumes
			// exactly one number and later draws don't depend on earlier tests. Next(100) yields
			// 0..99: prob 30 passes about 30 times in 100, and prob 100 always passes.
			int rndm = r.Next(100);
			resultado = resultado && rndm < prob;
			return this;
		}
		
		public virtual PlayerConditions notHasBall()
		{ 
			resultado = resultado && !p.hasBall(GameStates.ball);
			return this;
		}
		
		public virtual PlayerConditions isRol(int rol)
		{ 
			resultado = resultado && p._rol == rol;
			return this;
		}
		
		public virtual PlayerConditions notIsRol(int rol)
		{ 
			// The goalkeeper role is judged by instanceType rather than _rol; every other role
			// compares _rol directly.
			if (rol == Player.ROL_GOALKEEPER)
				resultado = resultado && p.instanceType != Player.INSTANCE_KEEPER;
			else
				resultado = resultado && p._rol != rol;
			return this;
		}
		
		public virtual PlayerConditions isRolRange(int minrol, int maxrol)
		{ 
			resultado = resultado && p._rol >= minrol && p._rol <= maxrol;
			return this;
		}
		
		/// <summary>
		/// A property whose getter changes resultado, so it only makes sense read inside a chain.
		/// It passes when the rival holding the ball is within that rival's role threshold by
		/// getManhatanDistance; for example, a rival with _rol 3 needs md &lt;= 100.
		/// </summary>
		public virtual PlayerConditions RivalMarcado
		{ 
			get
			{
				Player rival = GameStates.teams[1-p._equipo].player_controlado;
				float md = rival.getManhatanDistance(p);
				resultado = resultado && rival.hasBall(GameStates.ball) && md <= PlayersFilter.distancias_dermarque[rival._rol];
				return this;
			}

		}

		public virtual PlayerConditions BehindRival
		{ 
			get
			{
			    Player rival = GameStates.teams[1-p._equipo].player_controlado;
				// Team 0 passes with a larger y than the rival and team 1 with a smaller one; an
				// equal y fails for both.
				resultado = resultado && ( (p._equipo == 0 && p.y > rival.y) || (p._equipo == 1 && p.y < rival.y ));
				return this;
			}

		}

		/// <summary>
		/// This and the next three tests compare distancia_rival with the role threshold: at most
		/// the threshold, at most half, above it, and above double. For _rol 1 (200) these are
		/// &lt;= 200, &lt;= 100, &gt; 200 and &gt; 400.
		/// </summary>
		public virtual PlayerConditions NotDesmarcado
		{ 
			get
			{
				resultado = resultado && p.distancia_rival  <= PlayersFilter.distancias_dermarque[p._rol];
				return this;
			}

		}

		public virtual PlayerConditions NotDesmarcadoFar
		{
			get
			{
				resultado = resultado && p.distancia_rival <= PlayersFilter.distancias_dermarque[p._rol] / 2;
				return this;
			}

		}
		
		public virtual PlayerConditions Desmarcado
		{ 
			get
			{
				resultado = resultado && p.distancia_rival  > PlayersFilter.distancias_dermarque[p._rol];
				return this;
			}

		}

		public virtual PlayerConditions DesmarcadoFar
		{ 
			get
			{
				resultado = resultado && p.distancia_rival > PlayersFilter.distancias_dermarque[p._rol] * 2;
				return this;
			}
			
		}
		
		public virtual PlayerConditions FarFromKeeper
		{ 
			get
			{
				// The opposing keeper is cast to Player, and the bar is double the tested player's
				// own role threshold, not the keeper's.
				float distanciaKeeper = p.getDistance( (Player) GameStates.teams[1-p._equipo].keeper );
				resultado = resultado && distanciaKeeper > PlayersFilter.distancias_dermarque[p._rol] * 2;
				return this;
			}
			
		}
		
		public virtual PlayerConditions isFarFromPoint(float x, float y)
		{ 
			
			float dist = Maths.module(p.x,p.y,x,y);
			resultado = resultado && dist > PlayersFilter.distancias_dermarque[p._rol];
			return this;
		}

		/// <summary>
		/// Team 0 counts as past its zone when y exceeds ymax and team 1 when y is below ymin;
		/// AfterHisZone tests the opposite sides.
		/// </summary>
		public virtual PlayerConditions BehindHisZone
		{ 
			get
			{
				resultado = resultado && ( (p._equipo == 0 && p.y > p.ymax) || (p._equipo == 1 && p.y < p.ymin ));  
				return this;
			}

		}

		public virtual PlayerConditions BehindBallDefense
		{ 
			get
			{
				resultado = resultado && ( (p._equipo == 0 && p.y > GameStates.ball.y) || (p._equipo == 1 && p.y < GameStates.ball.y ));  
				return this;
			}
			
		}
		
		public virtual PlayerConditions AfterHisZone
		{ 
			get
			{
				resultado = resultado && ( (p._equipo == 0 && p.y < p.ymin) || (p._equipo == 1 && p.y > p.ymax ));  
				return this;
			}

		}

		public virtual PlayerConditions InHisZone
		{ 
			get
			{
				// Both zone limits are inclusive.
				resultado = resultado && ( p.y >= p.ymin && p.y <= p.ymax);  
				return this;
			}
			
		}

		public virtual PlayerConditions isInFieldZone(int zone)
		{ 
			// The pitch length is cut into 8 equal bands indexed 0..7 from y = 0, and for team 0
			// the index is mirrored to 7 - zone. If MAXY were 800, zone 1 would be y 100..200 for
			// team 1 and y 600..700 for team 0. Both ends are inclusive, so a player exactly on a
			// boundary falls in two neighbouring zones.
			float fieldZoneSize = GameStates.MAXY/8;
			
			float minZoneY = zone * fieldZoneSize;
			float maxZoneY = (zone+1) * fieldZoneSize;
			
			if (p._equipo == 0)
			{
				minZoneY = (7 - zone) * fieldZoneSize;
				maxZoneY = (7 - zone + 1) * fieldZoneSize;
			}
			                     
			resultado = resultado && p.y >= minZoneY && p.y <= maxZoneY;  
			
			return this;
		}
		
		public virtual PlayerConditions isInFieldZoneRange(int minzone, int maxzone)
		{ 
			
			
			// For team 0 the range ends swap when mirrored; for example, zones 0..1 become bands
			// 6..7, which is y from 6/8 of MAXY up to MAXY.
			float fieldZoneSize = GameStates.MAXY/8;
			
			float minZoneY = minzone * fieldZoneSize;
			float maxZoneY = (maxzone+1) * fieldZoneSize;
			
			if (p._equipo == 0)
			{
				minZoneY = (7 - maxzone) * fieldZoneSize;
				maxZoneY = (7 - minzone + 1) * fieldZoneSize;
			}
			
			resultado = resultado && p.y >= minZoneY && p.y <= maxZoneY;  
			
			return this;
		}
		

		public virtual PlayerConditions isInColumn(int zone)
		{ 
			// Same eight-band scheme across the width using MAXX, also mirrored for team 0.
			float fieldZoneSize = GameStates.MAXX/8;
			
			float minZoneX = zone * fieldZoneSize;
			float maxZoneX = (zone+1) * fieldZoneSize;
			
			if (p._equipo == 0)
			{
				minZoneX = (7 - zone) * fieldZoneSize;
				maxZoneX = (7 - zone + 1) * fieldZoneSize;
			}
			
			resultado = resultado && p.x >= minZoneX && p.x <= maxZoneX;  
			
			return this;
		}
		
		public virtual PlayerConditions isInColumnRange(int minzone, int maxzone)
		{ 
			float fieldZoneSize = GameStates.MAXX/8;
			
			float minZoneX = minzone * fieldZoneSize;
			float maxZoneX = (maxzone+1) * fieldZoneSize;
			
			if (p._equipo == 0)
			{
				minZoneX = (7 - maxzone) * fieldZoneSize;
				maxZoneX = (7 - minzone + 1) * fieldZoneSize;
			}
			
			resultado = resultado && p.x >= minZoneX && p.x <= maxZoneX;  
			
			return this;
		}

		public virtual PlayerConditions isNotInColumnRange(int minzone, int maxzone)
		{ 
			float fieldZoneSize = GameStates.MAXX/8;
			
			float minZoneX = minzone * fieldZoneSize;
			float maxZoneX = (maxzone+1) * fieldZoneSize;
			
			if (p._equipo == 0)
			{
				minZoneX = (7 - maxzone) * fieldZoneSize;
				maxZoneX = (7 - minzone + 1) * fieldZoneSize;
			}
			
			// Passes only when x lies strictly outside the inclusive range.
			resultado = resultado && (p.x < minZoneX || p.x > maxZoneX); 
			
			return this;
		}

		public virtual PlayerConditions masDeRivalesPorDelante(int num)
		{ 
			// Counts non-expelled rivals with a smaller y than a team 0 player, or a larger y than
			// a team 1 player; the test needs strictly more than num.
			Player[] rivales = GameStates.teams[1-p._equipo].main_players;
			int cont = 0;
			
			foreach (Player rival in rivales)
			{
				if (!rival.expulsado)
				{
					if( p._equipo == 0 )
					{
						if (rival.y < p.y)
							++cont;
					}
					else 
					{
						if (rival.y > p.y)
							++cont;
					}
				}
			}
			
			resultado = resultado && cont > num;  
			
			return this;
		}

		public virtual PlayerConditions masDeRivalesJustoPorDelante(int num)
		{ 
			Player[] rivales = GameStates.teams[1-p._equipo].main_players;
			int cont = 0;
			// Only rivals within 50 units either side in x and under 200 away in y are counted,
			// and then only on the same y side used by masDeRivalesPorDelante.
			float minX = p.x -50;
			float maxX = p.x + 50;
			
			foreach (Player rival in rivales)
			{
				if (!rival.expulsado)
				{
					if (rival.x >= minX && rival.x <= maxX && Math.Abs(p.y - rival.y) < 200 )
					{

						if( p._equipo == 0 )
						{
							if (rival.y < p.y)
								++cont;
						}
						else 
						{
							if (rival.y > p.y)
								++cont;
						}
					}
				}
			}
			
			resultado = resultado && cont > num;  
			
			return this;
		}
		

		public virtual PlayerConditions menosDeCompisPorDelante(int num)
		{ 
			// Uses the same y-side rule on teammates, and the check is strict, so the player
			// itself, if listed, is never counted. Passes when the count is below num.
			Player[] compis = GameStates.teams[p._equipo].main_players;
			int cont = 0;
			
			foreach (Player compi in compis)
			{
				if (!compi.expulsado)
				{
					if( p._equipo == 0 )
					{
						if (compi.y < p.y)
							++cont;
					}
					else 
					{
						if (compi.y > p.y)
							++cont;
					}
				}
			}
			
			resultado = resultado && cont < num;  
			
			return this;
		}

    }
}
