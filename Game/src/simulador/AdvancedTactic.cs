/*
 * Holds one conditional tactic change read from XML: a formation and tactic id plus three player
 * and substitute id pairs, together with a trigger time code and a score-state code. The parse
 * method fills every field from the node's attributes. The isTheTime, isTheInterval and
 * isTheResult methods let a caller decide whether the rule applies at a given minute and score.
 */
using UnityEngine;
using System.Xml;

namespace simulador {
    public class AdvancedTactic {
        public int id;
        public int time;
        public int state;
        public int id_formation;
        public int id_tactic;
        public int id_jugador1;
        public int id_suplente1;
        public int id_jugador2;
        public int id_suplente2;
        public int id_jugador3;
        public int id_suplente3;

        public AdvancedTactic (int _id) {
            id = _id;

         }

         /// <summary>
         /// Builds the tactic through the id constructor, then copies the remaining ten integer
         /// attributes by name.
         /// </summary>
         public static AdvancedTactic parse(XmlElement node) {
            int id = ParseXML.getAttributeInt(node, "id");
            AdvancedTactic tactic = new AdvancedTactic(id);
            tactic.time = ParseXML.getAttributeInt(node, "time");
            tactic.state = ParseXML.getAttributeInt(node, "state");
            tactic.id_formation = ParseXML.getAttributeInt(node, "id_formation");
            tactic.id_tactic = ParseXML.getAttributeInt(node, "id_tactic");
            tactic.id_jugador1 = ParseXML.getAttributeInt(node, "id_jugador1");
            tactic.id_suplente1 = ParseXML.getAttributeInt(node, "id_suplente1");
            tactic.id_jugador2 = ParseXML.getAttributeInt(node, "id_jugador2");
            tactic.id_suplente2 = ParseXML.getAttributeInt(node, "id_suplente2");
            tactic.id_jugador3 = ParseXML.getAttributeInt(node, "id_jugador3");
            tactic.id_suplente3 = ParseXML.getAttributeInt(node, "id_suplente3");
            return tactic;
        }

        /// <summary>
        /// Checks a two-minute trigger window. Time 0 always matches, 1 matches minutes 0 and 1,
        /// and 2 matches minutes 45 and 46. Any value above 2 matches that minute and the next, so
        /// time 30 fires at 30 or 31. Negative codes never match.
        /// </summary>
        public virtual bool isTheTime (int match_time) {
            if (time <= 2) {
                if (time == 0) {//Timepo cualquiera
                    return true;
                }
                if (time == 1) {//Timepo inicial
                    if (match_time == 0||match_time == 1) {
                        return true;
                    }
                }
                if (time == 2) {//Timepo final
                    if (match_time == 45|| match_time == 46) {
                        return true;
                    }
                }

            }else{
                if (match_time == time||match_time == (time+1)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks a wider fifteen-minute window with the same codes. Time 1 covers minutes 0 to 14,
        /// time 2 covers 45 to 59, and time 30 covers 30 to 44.
        /// </summary>
        public virtual bool isTheInterval (int match_time) {
            if (time <= 2) {
                if (time == 0) {//Timepo cualquiera
                    return true;
                }
                if (time == 1) {//Timepo inicial
                    if (match_time >= 0 && match_time < 15) {
                        return true;
                    }
                }
                if (time == 2) {//Timepo final
                    if (match_time >= 45 && match_time < 60) {
                        return true;
                    }
                }
            }else{
                if (match_time >= time && match_time < (time+15)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Compares the goal difference with the state code. 0 is any score, 1 is level, 2 is one
        /// ahead, 3 is two ahead, 4 is three or more ahead, 5 is one behind and 6 is two or more
        /// behind. For example, 3-1 gives a difference of 2, which matches only states 0 and 3.
        /// Codes above 6 never match.
        /// </summary>
        public virtual bool isTheResult(int my_goals, int oposite_goals) {
            int marcador = my_goals - oposite_goals;
            if (state == 0) {
                return true;
            }
            if (state == 1 && marcador == 0) {
                return true;
            }
            if (state == 2 && marcador == 1) {
                return true;
            }
            if (state == 3 && marcador == 2) {
                return true;
            }
            if (state == 4 && marcador >= 3) {
                return true;
            }
            if (state == 5 && marcador == -1) {
                return true;
            }
            if (state == 6 && marcador <= -2) {
                return true;
            }
            return false;
        }
    }
}
