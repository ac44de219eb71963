/*
 * Builds a list of candidate players from both teams, narrows it with chained filters, and then
 * picks one player from what remains. Each filter first loads the list when it is null or a reset
 * is pending, then removes non-matching entries and returns this. Query members such as Lista,
 * UnoCualquiera and the selection methods only read the current list, and return null when it is
 * missing or empty. reset only raises a flag; the list is actually rebuilt by the next filter
 * call.
 */
using System;
using System.Collections.Generic;


namespace simulador
{
	public class PlayersFilter
	{
		public List<Player> lista;
		/// <summary>
		/// Set by reset so that the next load clears the list before adding players.
		/// </summary>
		internal bool reset_pending;

		public PlayersFilter ()
		{
			lista = null;
		}
		/// <summary>
		/// Distance thresholds indexed by _rol, compared with distancia_rival here and in
		/// PlayerConditions. Entry 0 is 0, so a role-0 player meets any "at least the threshold"
		/// test.
		/// </summary>
		public static readonly int[] distancias_dermarque = {0, 200, 150, 100, 50};

		/// <summary>
		/// Only the first call after a reset clears the list, because it also drops the flag. The
		/// following call for the other team therefore appends, leaving both teams together.
		/// Expelled players are skipped.
		/// </summary>
		private void cargarLista(Player[] origen)
		{
			if (lista == null)
			{
				lista = new List<Player>( );
				reset_pending = false;
			}
			else if (reset_pending)
			{
				lista.Clear();
				reset_pending = false;
			}

			foreach (Player p in origen)
			{
				if (!p.expulsado)
					lista.Add(p);
			}
		}

		public virtual Player[] Lista
		{
			get
			{
				if (lista == null)
				{
					return null;
				}
			
				if (lista.Count == 0)
				{
					return null;
				}

				// Returns a new array on each call, so callers can't change the list through it.
				return lista.ToArray();
			}
		}

		public virtual Player UnoCualquiera
		{
			get
			{
				if (lista == null)
				{
					return null;
				}
			
				Player[] l = Lista;
			
				if (l == null)
				{
					return null;
				}
			
				if (l.Length == 0)
				{
					return null;
				}
			
				// One draw from the shared seeded generator picks an entry with equal chance.
				System.Random r = RandomNumber.Random;
				int n = r.Next(l.Length);
			
				return l[n];
			}
		}

		public virtual Player getPlayerMasCercano( Player ori )
		{
			if (lista == null)
			{
				return null;
			}
			
			Player[] l = Lista;
			
			if (l == null)
			{
				return null;
			}
			
			if (l.Length == 0)
			{
				return null;
			}
			
			
			Player best = null;
			// Keeps the first candidate with the smallest Manhattan distance; on a tie the earlier
			// entry wins.
			float bestdist = 9999999f;
			
			foreach (Player p in l)
			{
				float dist = p.getManhatanDistance(ori);
				if ( dist < bestdist )
				{
					best = p;
					bestdist = dist;
				}
			}
			
			return best;
		}
		
		public virtual Player getPlayerMasCercanoDesmarcadoTipoJuego( Player ori , float tipo_juego, float tipo_ataque, float offensiveness )
		{	
			if (lista == null)
			{
				return null;
			}
			
			Player[] l = Lista;
			
			if (l == null)
			{
				return null;
			}
			
			if (l.Length == 0)
			{
				return null;
			}

			Player best = null;
			float bestdist = -9999999f;

			float tj0,tj1,ta0,ta1;
			// Each style value (0..99) is split into two complementary weights; for example,
			// tipo_juego 33 gives tj0 ≈ 0.667 and tj1 ≈ 0.333.
			tj0 = 1 - (tipo_juego/99);
			tj1 = tipo_juego / 99;
			ta0 = 1 - (tipo_ataque/99);
			ta1 = tipo_ataque / 99;

			// Candidates beyond this Manhattan range score 0. Offensiveness 0 gives 200, 99 gives
			// 800, and a free kick widens the range to 2000.
			float ofrange = (offensiveness / 99) * 600 + 200;
			if (SceneGame.game_state == SceneGame.GAME_FREEKICK) {ofrange = 2000;}

			foreach ( Player candidato in l )
			{
				if (!candidato.expulsado)
				{

				float candidato_dist = candidato.getManhatanDistance(ori);
				
				// Closeness score: 100 at distance 0, 50 at 150, 0 at 300, and negative further
				// out.
				float candidato_distval = 100 - (candidato_dist / 300) * 100;
					
				float candidato_angle = Maths.angle(ori.x,ori.y,candidato.x,candidato.y);
				
				// Smallest angle gap, seen from ori, between the candidate and any rival no
				// further away than the candidate's distance plus 100; 1000 means there is no such
				// rival.
				float min_angleDiff = 1000;
				
				foreach ( Player rival in GameStates.teams[1-ori._equipo].main_players )
				{	

					float rival_angle = Maths.angle(ori.x,ori.y,rival.x,rival.y);
					
					float angleDiff = Math.Abs(rival_angle - candidato_angle);
					
					if ( angleDiff <= min_angleDiff )
					{
						float rivaldist = Maths.module(ori.x,ori.y,rival.x,rival.y);
						
						if ( rivaldist < (candidato_dist + 100) )
							min_angleDiff = angleDiff;
					}
					
				}
				
				// Gaps above pi/8 become 100 (open lane), and smaller gaps scale linearly: a rival
				// pi/16 off the line gives 50, and one right on it gives 0.
				float minmaxangle = (float) Math.PI/8;
				
				if (min_angleDiff > minmaxangle)
				{
					min_angleDiff = 100;
				}
				else
				{
					min_angleDiff = min_angleDiff * 100 / (minmaxangle);
				}
					
				// distancia_rival is capped at 100 so it weighs like the other 0..100 scores.
				float cdr = candidato.distancia_rival;
				
				if ( cdr >= 100 )
					cdr = 100;
					
				// candy rewards closeness to y = 0 for team 0 and to MAXY for team 1: 100 at the
				// line, 80 at 100 units away, and 0 from 500 on.
				float candy;
				if ( candidato._equipo == 0 )
					candy = candidato.y;
				else
					candy = GameStates.MAXY-candidato.y;
					
				if ( candy >= 500 )
					candy = 0;
				else
					candy = 100 - (100 * ( candy / 500 ));
				
				// p_x is a piecewise-linear lateral score. When ori is right of centre, candidates
				// further right go from 50 at ori.x to 100 at MAXX, those between centre and ori
				// go from 0 at centre to 50 at ori.x, and those in the left half go from 25 at x =
				// 0 to 0 at centre. The left-of-centre case mirrors this. A candidate halfway from
				// ori.x to the right edge scores 75.
				float p_x = 0;
				
				float x1=0,x2=0,y1=0,y2=0;
				
				if ( ori.x > GameStates.MAXX / 2 )
				{
					if ( candidato.x > ori.x )
					{
						x1 = ori.x;
						x2 = GameStates.MAXX;
						y1 = 50;
						y2 = 100;
					}
					else if ( candidato.x >= GameStates.MAXX / 2 )
					{
						x1 = GameStates.MAXX / 2;
						x2 = ori.x;
						y1 = 0;
						y2 = 50;
					}
					else
					{
						x1 = 0;
						x2 = GameStates.MAXX / 2;
						y1 = 25;
						y2 = 0;
					}
				}
				else
				{
					if ( candidato.x < ori.x )
					{
						x1 = ori.x;
						x2 = 0;
						y1 = 50;
						y2 = 100;
					}
					else if ( candidato.x <= GameStates.MAXX / 2 )
					{
						x1 = GameStates.MAXX / 2;
						x2 = ori.x;
						y1 = 0;
						y2 = 50;
					}
					else
					{
						x1 = GameStates.MAXX;
						x2 = GameStates.MAXX / 2;
						y1 = 25;
						y2 = 0;
					}
				}
				
				// x1 equals x2 when ori sits exactly on a segment end, such as the centre line or
				// a touchline; taking the midpoint avoids dividing by zero.
				if (x2 == x1)
				{
					p_x = (y2+y1)/2;
				}
				else
				{
					p_x = (y2-y1)/(x2-x1) * (candidato.x-x1) + y1;
				}
					
				float candz = 0;
					
				System.Random r = RandomNumber.Random;
				// One draw is taken per candidate even when out of range, and 5 candidates in 100
				// get a score of 0 by chance.
				int rnd = r.Next(100);
				
				if (rnd < 95 && candidato_dist < ofrange)
				{	
					// The style weights blend closeness with lane openness (lane counted five
					// times), the candy score with capped marking distance, and the lateral score
					// or its complement.
					candz = tj0 * (candidato_distval + min_angleDiff * 5) / 6 +
							tj1 * (candy + cdr) / 2 + 
							ta0 * (100 - p_x) + 
							ta1 * ( p_x );
				}
				
				// Only candidates whose lane score is at least 100 - tipo_juego qualify:
				// tipo_juego 0 needs a fully open lane, while 60 accepts 40 or more. The first
				// qualifier is taken even with a score of 0, and later ones replace it only with a
				// strictly higher score; if nobody qualifies, null is returned.
				if (min_angleDiff >= 100 - tipo_juego)
				{
					if ( candz > bestdist || best == null )
					{
						best = candidato;
						bestdist = candz;
					}
				}

				}
			
			}

		
			return best;
		}

		public virtual Player getPlayerMasCercanoDesmarcado( Player ori )
		{

			if ( lista == null )
			{
				return null;
			}
			
			Player[] l = Lista;
			
			if ( l == null )
			{
				return null;
			}
			
			if ( l.Length == 0 )
			{
				return null;
			}


			Player best = null;
			float bestdist = 9999999f;

			foreach ( Player candidato in l )
			{
				float t_dist = candidato.getManhatanDistance(ori);
				// Lower is better: Manhattan distance minus half of distancia_rival, then halved.
				// Distance 200 with distancia_rival 100 gives 75.
				float t_desm = -0.5f * candidato.distancia_rival;
				float t = (t_dist + t_desm) / 2;
				
				if ( t < bestdist )
				{
					best = candidato;
					bestdist = t;
				}
			}
		
			return best;
		}

		public virtual Player PlayerMasDesmarcado
		{
			get
			{		
				if ( lista == null )
				{
					return null;
				}
				
				Player[] l = Lista;
				
				if ( l == null )
				{
					return null;
				}
				
				if ( l.Length == 0 )
				{
					return null;
				}
				
				Player best = null;
				// Starting at 0 means a list where every distancia_rival is 0 or less yields null;
				// on a tie the earlier entry wins.
				float bestdist = 0;


				foreach (Player candidato in l)
				{
					float candidato_dist = candidato.distancia_rival;
					
					if ( candidato_dist > bestdist )
					{
						best = candidato;
						bestdist = candidato_dist;
					}
				}
		
				return best;
			}
		
		}
		
		public virtual Player PlayerMasAdelantado
		{
			get
			{
				if ( lista == null )
				{
					return null;
				}
				
				Player[] l = Lista;
				
				if ( l == null )
				{
					return null;
				}
				
				if ( l.Length == 0 )
				{
					return null;
				}
				
				Player best = null;
				float bestpos = 0;
								
				foreach (Player candidato in l)
				{
					float candidato_pos = candidato.y;
					// Picks the smallest y for team 0 and the largest for team 1; the first entry
					// seeds the comparison.
					if ( best == null || (candidato._equipo == 0 && candidato_pos < bestpos ) || (candidato._equipo == 1 && candidato_pos > bestpos ) )
					{
						best = candidato;
						bestpos = candidato_pos;
					}
				}
		
				return best;
			}
		
		}

		
		public virtual PlayersFilter reset()
		{ 
			reset_pending = true;
			return this;
		}
		
		public virtual PlayersFilter eliminame(Player ori)
		{ 
			if (lista == null || reset_pending)
			{
				cargarLista(GameStates.teams[0].main_players);
				cargarLista(GameStates.teams[1].main_players);
			}

			// List.Remove drops the first matching entry and does nothing if ori is absent.
			lista.Remove(ori);
			return this;
		}
		
		public virtual PlayersFilter getJugadoresEquipo( int id_equipo)
		{ 	
			if (lista == null || reset_pending)
			{
				// A fresh load here brings in only the requested team; on an already loaded list,
				// entries from the other team are removed instead.
				cargarLista(GameStates.teams[id_equipo].main_players);
			}
			else
			{
				// Iterates a copy, because removing from a List while enumerating that same list
				// throws.
				List<Player> tmp = new List<Player>( lista );
				foreach (Player cand in tmp)
				{
					if (cand._equipo != id_equipo)
					{
						 lista.Remove(cand);
					}
				}
			}
			return this;
		}
		
		public virtual PlayersFilter getJugaresPorLinea( int linea)
		{ 
			if (lista == null || reset_pending)
			{
				cargarLista(GameStates.teams[0].main_players);
				cargarLista(GameStates.teams[1].main_players);
			}

			List<Player> tmp = new List<Player>( lista );
			foreach (Player cand in tmp)
			{
				if (cand._rol != linea)
				{
					lista.Remove(cand);
				}
			}
			return this;
		}
		
		/// <summary>
		/// A property that filters the list when read, keeping players whose distancia_rival is at
		/// least their role threshold.
		/// </summary>
		public virtual PlayersFilter JugaresDesmarcados
		{ 
			get
			{
				if (lista == null || reset_pending)
				{
					cargarLista(GameStates.teams[0].main_players);
					cargarLista(GameStates.teams[1].main_players);
				}

				List<Player> tmp = new List<Player>( lista );
				foreach (Player cand in tmp)
				{
					if (cand.distancia_rival < distancias_dermarque[cand._rol])
					{
						lista.Remove(cand);
					}
				}
				return this;
			}
		
		}
		
		
		public virtual PlayersFilter getJugaresDesmarcados( float tipo_juego)
		{ 
			if (lista == null || reset_pending)
			{
				cargarLista(GameStates.teams[0].main_players);
				cargarLista(GameStates.teams[1].main_players);
			}

			List<Player> tmp = new List<Player>( lista ); 
			foreach (Player cand in tmp)
			{
				// The threshold factor is 0.5 + (100 - tipo_juego)/100: tipo_juego 100 gives 0.5,
				// 50 gives 1.0, and 0 gives 1.5. A role-2 player at tipo_juego 50 needs 150.
				if (cand.distancia_rival < distancias_dermarque[cand._rol] * (0.5f + (100 - tipo_juego) / 100) )
				{
					lista.Remove(cand);
				}
			}
			return this;
		}
		
		public virtual PlayersFilter getJugaresEntreLineas( float ymin, float ymax )
		{ 
			// The bounds may come in either order, and both are inclusive.
			float min = Math.Min(ymin,ymax);
			float max = Math.Max(ymin,ymax);
			
			if (lista == null || reset_pending)
			{
				cargarLista(GameStates.teams[0].main_players);
				cargarLista(GameStates.teams[1].main_players);
			}

			List<Player> tmp = new List<Player>( lista ); 
			foreach (Player cand in tmp)
			{
				if ( cand.y < min || cand.y > max)
				{
					lista.Remove(cand);
				}
			}
			return this;
		}
		
		public virtual PlayersFilter isInFieldZone(int zone)
		{ 
			float fieldZoneSize = GameStates.MAXY/8;
			
			if (lista == null || reset_pending)
			{
				cargarLista(GameStates.teams[0].main_players);
				cargarLista(GameStates.teams[1].main_players);
			}

			List<Player> tmp = new List<Player>( lista ); 
			foreach (Player cand in tmp)
			{
				// Same mirrored eight-band zones as PlayerConditions, computed per candidate
				// because the mirroring depends on each player's team.
				float minZoneY = zone * fieldZoneSize;
				float maxZoneY = (zone+1) * fieldZoneSize;
				
				if (cand._equipo == 0)
				{
					minZoneY = (7 - zone) * fieldZoneSize;
					maxZoneY = (7 - zone + 1) * fieldZoneSize;
				}
				
				if ( cand.y < minZoneY || cand.y > maxZoneY )
				{
					lista.Remove(cand);
				}
			}
			return this;
		}
		
		public virtual PlayersFilter isInFieldZoneRange(int minzone, int maxzone)
		{
			
			float fieldZoneSize = GameStates.MAXY/8;
			
			if (lista == null || reset_pending)
			{
				cargarLista(GameStates.teams[0].main_players);
				cargarLista(GameStates.teams[1].main_players);
			}

			List<Player> tmp = new List<Player>( lista ); 
			foreach (Player cand in tmp)
			{
				float minZoneY = minzone * fieldZoneSize;
				float maxZoneY = (maxzone+1) * fieldZoneSize;
				
				if (cand._equipo == 0)
				{
					minZoneY = (7 - maxzone) * fieldZoneSize;
					maxZoneY = (7 - minzone + 1) * fieldZoneSize;
				}
				
				if ( cand.y < minZoneY || cand.y > maxZoneY )
				{
					lista.Remove(cand);
				}
			}
			return this;
		}
		
		public virtual PlayersFilter isInColumn(int zone)
		{ 
			float fieldZoneSize = GameStates.MAXX/8;
			
			if (lista == null || reset_pending)
			{
				cargarLista(GameStates.teams[0].main_players);
				cargarLista(GameStates.teams[1].main_players);
			}

			List<Player> tmp = new List<Player>( lista ); 
			foreach (Player cand in tmp)
			{
				float minZoneX = zone * fieldZoneSize;
				float maxZoneX = (zone+1) * fieldZoneSize;
				
				if (cand._equipo == 0)
				{
					minZoneX = (7 - zone) * fieldZoneSize;
					maxZoneX = (7 - zone + 1) * fieldZoneSize;
				}
				
				if ( cand.x < minZoneX || cand.x > maxZoneX )
				{
					lista.Remove(cand);
				}
			}
			return this;
		}
		
		public virtual PlayersFilter isInColumnRange(int minzone, int maxzone)
		{ 
			float fieldZoneSize = GameStates.MAXX/8;
			
			if (lista == null || reset_pending)
			{
				cargarLista(GameStates.teams[0].main_players);
				cargarLista(GameStates.teams[1].main_players);
			}

			List<Player> tmp = new List<Player>( lista ); 
			foreach (Player cand in tmp)
			{
				float minZoneX = minzone * fieldZoneSize;
				float maxZoneX = (maxzone+1) * fieldZoneSize;
				
				if (cand._equipo == 0)
				{
					minZoneX = (7 - maxzone) * fieldZoneSize;
					maxZoneX = (7 - minzone + 1) * fieldZoneSize;
				}
				
				if ( cand.x < minZoneX || cand.x > maxZoneX )
				{
					lista.Remove(cand);
				}
			}
			return this;
		}
		
		public virtual PlayersFilter isNotInColumnRange(int minzone, int maxzone)
		{ 
			float fieldZoneSize = GameStates.MAXX/8;
			
			if (lista == null || reset_pending)
			{
				cargarLista(GameStates.teams[0].main_players);
				cargarLista(GameStates.teams[1].main_players);
			}

			List<Player> tmp = new List<Player>( lista ); 
			foreach (Player cand in tmp)
			{
				float minZoneX = minzone * fieldZoneSize;
				float maxZoneX = (maxzone+1) * fieldZoneSize;
				
				if (cand._equipo == 0)
				{
					minZoneX = (7 - maxzone) * fieldZoneSize;
					maxZoneX = (7 - minzone + 1) * fieldZoneSize;
				}
				
				// Removes players inside the inclusive range and keeps the rest.
				if ( cand.x >= minZoneX && cand.x <= maxZoneX )
				{
					lista.Remove(cand);
				}
			}
			return this;
		}
		
		public virtual PlayersFilter NotOffside
		{ 
			get
			{
				System.Random r = RandomNumber.Random;
				
				if (lista == null || reset_pending)
				{
					cargarLista(GameStates.teams[0].main_players);
					cargarLista(GameStates.teams[1].main_players);
				}

				List<Player> tmp = new List<Player>( lista ); 
				foreach (Player cand in tmp)
				{
					// A draw is taken for every candidate; an offside player is removed 95 times
					// in 100 and kept otherwise.
					int rnd = r.Next(100);
					
					if ( cand.is_offside && rnd < 95 )
					{
						lista.Remove(cand);
					}
				}
				return this;
			}
		}
    }
}
