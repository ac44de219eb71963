/*
 * Abstract input source for one player. Subclasses fill in the direction, kick force, height and
 * side values in update each turn, and BallGameObject.chutar reads those values for kicks.
 */
using System;
using System.Collections.Generic;

using Random = System.Random;
using Math = System.Math;
using String = System.String;
using IList = System.Collections.IList;
using ArrayList = System.Collections.ArrayList;
using StringBuilder = System.Text.StringBuilder;

namespace simulador{



    public abstract class Control {
        // lo que ha pulsado el usuario
        public float control_dirx, control_diry;

        public bool control_dir = false;
        public bool control_s = false;
        public int control_s_force;
        public float control_s_y;
        public float control_s_x = 0;
        public float offensiveness; // 1 defensivo .. 5 ofensivo
        /// <summary>
        /// Flag for subclasses to track whether create has run.
        /// </summary>
        public bool initialized = false;

        public abstract void create();

        public abstract void update(Player player_controlado, int game_state, int game_state_last, long turno);

        // el usuario puede cambiarse de equipoB
        public abstract void changeIdTeam(int new_team);
    }


}
