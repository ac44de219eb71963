/*
 * Simulates a ball one turn at a time. It moves the ball with friction, gravity, spin and bounces,
 * and handles contact with players' collision boxes. updateStatus advances the ball through
 * updateStatusInside, which works out a candidate next position, lets checkCollision rewrite it on
 * contact, commits it, and then lets checkSuelo handle the ground. After that, updateDestination
 * runs a silent copy of the ball forward to predict where it lands or stops. Kicks come in through
 * chutar, which turns controller input into velocity and spin and hands it to shoot. shoot also
 * predicts whether the path ends between x 400 and 600 on a goal line; match state is shared
 * through GameStates.
 */
using System;
using System.Collections.Generic;

using Random = System.Random;
using Math = System.Math;
using String = System.String;
using IList = System.Collections.IList;
using ArrayList = System.Collections.ArrayList;

namespace simulador{


public class BallGameObject : StaticGameObject {
    public const int size_tile_x = 12;
    public const int size_tile_y = 12;
    /// <summary>
    /// Vertical acceleration added on each airborne turn, so vz drops by 0.5 per turn while the
    /// ball is off the ground.
    /// </summary>
    internal float az = -5f/10.0f;

    internal float z = 0;

    internal float vx = 0;
    internal float vy = 0;
    internal float vz = 0;

    internal float ax = 0;

    internal float ay = 0;

    // poscicion anterior
    internal float x2 = 300;
    /// <summary>
    /// With x2 and z2, the candidate position for the current turn; checkCollision may move it onto
    /// a box face before updateStatusInside copies it into x, y, z.
    /// </summary>
    internal float y2 = 300;
    internal float z2 = 0;
    // velocidad anterior
    internal float vx2 = 0;

    /// <summary>
    /// With vx2 and vz2, the candidate velocity that checkCollision may reflect before it is
    /// committed into vx, vy, vz.
    /// </summary>
    internal float vy2 = 0;

    internal float vz2 = 0;
    // si entrar o no a gol
    public float y_gol = 0;
    public float x_gol = 0;
    /// <summary>
    /// Set by shoot and updateVaAGol when the projected path crosses y 0 or GameStates.MAXY between
    /// x 400 and 600.
    /// </summary>
    public bool va_a_gol = false;
    /// <summary>
    /// Predicted landing or resting point written by updateDestination and checkSuelo; while a
    /// player holds the ball it equals the ball's own position.
    /// </summary>
    public float destination_x = 300;
    public float destination_y = 300;
    public float destination_x_bote = 300;
    public float destination_y_bote = 300;
    /// <summary>
    /// Point three times as far from the ball as the predicted destination; it is used only for the
    /// goal-line projection.
    /// </summary>
    public float destination_x_shoot = 300;
    public float destination_y_shoot = 300;
    /// <summary>
    /// -10000 means no first bounce has been recorded yet; checkSuelo fills these in and
    /// updateDestination tests them against -1000.
    /// </summary>
    public float x_first_bote = -10000;
    public float y_first_bote = -10000;

    public int sound_chut = 2;

    public int sound_bota = 6;
    /// <summary>
    /// Collision targets that updateDestination passes to its simulation; the array starts empty.
    /// </summary>
    internal StaticGameObject[] players = new StaticGameObject[0];

    public int frame = 0;
    /// <summary>
    /// Accumulates animation progress in proportion to speed; frame is its integer part modulo 4.
    /// </summary>
    float frame_float = 0;

    private float angulo = 0.0f;
    /// <summary>
    /// Set to 2 by setWaitingBandOut and counted down once per moving turn.
    /// </summary>
    private int wait_band_out_turns = 0;
    private bool waiting_band_out = false;

    public bool colision = false;
    internal int last_sprite;

    public bool waiting_to_shoot = false;

    public long turnos_since_shoot = 0;

    public BallGameObject(float x, float y) : base(x, y){
        // Starts the predicted destination at the spawn point.
        destination_x = x;
        destination_y = y;
    }

    /// <summary>
    /// Two groups of rows, chosen by tipo in buscarFuerzaShoot, which scans the first column of
    /// each row in ascending order.
    /// </summary>
    public static readonly float[][][] fuerza_shoot = new float[][][]{
        new float[][]{
            new float[]{107, 20, -0.6f},
            new float[]{110, 30, -1f},
            new float[]{135, 30, -0.8f},
            new float[]{138, 20, -0.4f},
            new float[]{150, 20, -0.2f},
            new float[]{150, 40, -1f},
            new float[]{166, 30, -0.6f},
            new float[]{183, 40, -0.8f},
            new float[]{190, 50, -1f},
            new float[]{212, 30, -0.4f},
            new float[]{224, 40, -0.6f},
            new float[]{230, 30, -0.2f},
            new float[]{230, 60, -1f},
            new float[]{232, 50, -0.8f},
            new float[]{280, 60, -0.8f},
            new float[]{283, 50, -0.6f},
            new float[]{286, 40, -0.4f},
            new float[]{310, 40, -0.2f},
            new float[]{342, 60, -0.6f},
            new float[]{360, 50, -0.4f},
            new float[]{390, 50, -0.2f},
            new float[]{435, 60, -0.4f},
            new float[]{470, 60, -0.2f},
            new float[]{505, 60, 0f},
            new float[]{536, 60, 0.2f}
        },
        new float[][]{
            new float[]{197, 20, 0.4f},
            new float[]{204, 20, 0.6f},
            new float[]{206, 20, 0.8f},
            new float[]{302, 30, 0.4f},
            new float[]{312, 30, 0.6f},
            new float[]{316, 30, 0.8f},
            new float[]{407, 40, 0.4f},
            new float[]{420, 40, 0.6f},
            new float[]{425, 40, 0.8f},
            new float[]{512, 50, 0.4f},
            new float[]{528, 50, 0.6f},
            new float[]{535, 50, 0.8f},
            new float[]{616, 60, 0.4f},
            new float[]{636, 60, 0.6f},
            new float[]{644, 60, 0.8f},
            new float[]{721, 70, 0.4f},
            new float[]{744, 70, 0.6f},
            new float[]{753, 70, 0.8f},
            new float[]{774, 70, 1f},
            new float[]{786, 70, 1.2f},
            new float[]{825, 80, 0.4f},
            new float[]{852, 80, 0.6f},
            new float[]{862, 80, 0.8f},
            new float[]{887, 80, 1f},
            new float[]{901, 80, 1.2f}
        }
    };

    public virtual void setWaitingBandOut(){
        // Freezes the ball: updateStatusInside returns at once until shoot clears
        // waiting_band_out, and only after that does the turn countdown run.
        wait_band_out_turns = 2;
        waiting_band_out = true;
    }

    public virtual void soundShoot(){
        // MaxVolume depends on the current velocity, so this must run after the velocity is set,
        // as it does in shoot.
        float volume = this.MaxVolume;
        Sounds.addAudio(sound_chut, volume);
    }

    public virtual void shoot(float destx, float desty, float destvz){
        waiting_band_out = false;
        // The velocity is replaced, not added to; the new destination is predicted from this kick
        // before the goal check below.
        vx = destx;
        vy = desty;
        vz = destvz;
        soundShoot();
        updateDestination();

        // Stretches the line from the ball to its predicted destination to three times its length.
        // Example: ball at (300,100) with destination (350,60) gives (450,-20); since -20 < 20, x
        // at y 0 is (300-450)/(100+20)*20+450 = 425, which lies inside 400..600, so va_a_gol
        // becomes true.
        destination_x_shoot = x + 3 * (destination_x - x);
        destination_y_shoot = y + 3 * (destination_y - y);
        va_a_gol = false;

        // Moving toward y 0, the check runs only when the stretched point is within 20 of that
        // line or past it; the divisor is never zero because y differs from destination_y_shoot in
        // this branch.
        if (y > destination_y_shoot) {
            if (destination_y_shoot < 20) {
                y_gol = 0;
                x_gol = (x - destination_x_shoot) / (y - destination_y_shoot) * (-destination_y_shoot) + destination_x_shoot;
                if (x_gol >= 400 && x_gol <= 600) {
                    va_a_gol = true;
                }
            }
        }else if (y < destination_y_shoot) {
            // Mirror case for the goal line at GameStates.MAXY.
            if(destination_y_shoot >= GameStates.MAXY - 20){
                y_gol = GameStates.MAXY;
                x_gol = (x - destination_x_shoot) / (y - destination_y_shoot)
                    * (GameStates.MAXY - destination_y_shoot) + destination_x_shoot;
                if (x_gol >= 400 && x_gol <= 600) {
                    va_a_gol = true;
                }
            }
        }
    }
    /// <summary>
    /// Same projection as in shoot, but x_gol and y_gol are left unchanged, so va_a_gol can be
    /// refreshed without a kick.
    /// </summary>
    public virtual void updateVaAGol(){
        destination_x_shoot = x + 3 * (destination_x - x);
        destination_y_shoot = y + 3 * (destination_y - y);
        va_a_gol = false;

        if (y > destination_y_shoot) {
            if (destination_y_shoot < 20) {
                float _x_gol = (x - destination_x_shoot) / (y - destination_y_shoot)
                    * (-destination_y_shoot) + destination_x_shoot;
                if (_x_gol >= 400 && _x_gol <= 600) {
                    va_a_gol = true;
                }
            }
        }else if (y < destination_y_shoot) {
            if(destination_y_shoot >= GameStates.MAXY - 20){
                float _x_gol = (x - destination_x_shoot) / (y - destination_y_shoot)
                    * (GameStates.MAXY - destination_y_shoot) + destination_x_shoot;
                if (_x_gol >= 400 && _x_gol <= 600) {
                    va_a_gol = true;
                }
            }
        }

    }

    public virtual Maths.Point getPoint(int cell_size){
        Maths.Point p = new Maths.Point();
        // Grid cell that holds the ball, found by floor division; x 25 with cell_size 12 gives 2.
        p.x = (float)Math.Floor(x/cell_size);
        p.y = (float)Math.Floor(y/cell_size);

        return p;
    }

    public virtual void updateStatus(long turno, StaticGameObject[] players){
        // Order matters: count the turn, step the physics, then predict again from the committed
        // state.
        turnos_since_shoot++;
        updateStatusInside(turno, players);
        updateDestination();
    }

    /**
     * it asumes it is able to sum frames = micro turnos
     */
    public virtual void updateStatusInside(long turno, StaticGameObject[] players){
        // mientras no se inicie
        if(waiting_band_out){
            // While waiting for a band out, there is no movement, animation or countdown.
            return;
        }

        if(wait_band_out_turns > 0){
            wait_band_out_turns--;
        }

        // dependiendo de la velocidad reproducimos varios frames en uno
        frame_float += Maths.module(0, 0, vx, vy) / 2.4f;

        // Example: a speed of 4.8 adds 2 per turn, so frame goes 0, 2, 0, 2; a ball at rest keeps
        // its frame.
        frame = (int)frame_float % 4 ;

        // si lo lleva alguien, la velocidad y la altura es cero y toda la posicion de su pie va a ser la pelota
        if(GameStates.player_has_ball != null && GameStates.player_has_ball.hasBall(this)){
            // A held ball skips physics entirely, and its destination is pinned to where it is.
            updateDestination();
            return;
        }

        // es la friccion, va perdiendo energia a cada rato
        vx *= 0.97f;
        // 3% friction on all three axes every turn, applied before the ground or air rule.
        vy *= 0.97f;
        vz *= 0.97f;

        // si esta en el suelo, se frena un poco mas en el eje x e y
        if(z < 1f && vz < 1f){
            // On the ground and not rising, the ball brakes another 5% with no gravity or spin; vx
            // 10 becomes 9.7, then 9.215. In the air, spin ax/ay and gravity az are added instead.
            vx2 = vx * 0.95f;
            vy2 = vy * 0.95f;
            vz2 = vz;
        }else{
            vx2 = vx + ax;
            vy2 = vy + ay;
            vz2 = vz + az;
        }

        // la posicion anterior + la velocidad
        // nueva posicion
        x2 = x + vx2;
        // The candidate stays uncommitted so that checkCollision can test the segment from x,y,z
        // to x2,y2,z2 against each box.
        y2 = y + vy2;
        z2 = z + vz2;

        colision = false;
        // recorre jugadores y ve si se interceptan entre los objetos
        for (int j = 0; j < players.Length; j++) {
            // A keeper holding the ball ends the step before commit, unless waiting_to_shoot is
            // set.
            if(! waiting_to_shoot && players[j] is Keeper){
                bool has_ball = ((Keeper)players[j]).hasBall(this);
                if(has_ball){
                    updateDestination();
                    return;
                }
            }

            // Boxes are tested in list order; a hit rewrites the candidate, so later players are
            // tested against the rewritten segment.
            checkCollision(players[j]);
        }

        x = x2;
        y = y2;
        z = z2;

        vx = vx2;
        vy = vy2;
        vz = vz2;

        // The ground runs after commit, so a candidate below zero gets mirrored above it.
        checkSuelo();
    }

    private void checkSuelo(){
        // Records the first point where the ball is descending below height 30, but only while
        // y_first_bote still holds -10000.
        if(z < 30 && vz < 0 && y_first_bote == -10000){
            x_first_bote = x;
            y_first_bote = y;
        }

        // si el eje Z es menor que < 0
        // si se cae al suelo lo que la vertical de su velocidad para abajo
        // la convierte en positiva
        if(z < 0){
            // Bounce: z is mirrored and vz reversed and cut to 40%. vz -5 becomes 2 and plays a
            // sound; vz -2 becomes 0.8, which is under 1, so it is zeroed and the ball settles. A
            // sound_bota of 0 keeps the bounce silent.
            z = -z;
            vz = -vz;
            vz *= 0.4f;
            if(vz < 1){
                vz = 0;
            }else if(sound_bota > 0){
                float volume = MaxVolume;
                Sounds.addAudio(sound_bota, volume);
            }

            // si cae al suelo pierde la velocidad de caida y se frena un poco en el eje x e y
            vx *= 0.95f;
            // Each ground contact also cuts horizontal speed by 5% and spin by 40%.
            vy *= 0.95f;
            ax *= 0.6f;
            ay *= 0.6f;
        }

        // si esta en el suelo y la velocidad es casi cero
        // hay posicion de destino de la pelota
        if (z < 1 && Math.Abs(vx) < 1 && Math.Abs(vy) < 1 && Math.Abs(vz) < 1) {
            // A ball almost at rest on the ground has its current spot as its destination.
            destination_x = x;
            destination_y = y;
        }
    }

    /// <summary>
    /// Returns the face the segment p1→p2 crosses: w1 when moving up, w2 otherwise, or NaN when
    /// that face is not between the endpoints. From 10 to 20 with w1 15 it gives 15, with w1 25
    /// NaN; from 20 to 10 with w2 15 it gives 15.
    /// </summary>
    public virtual float selectWall(float p1, float p2, float w1, float w2){
        float r = 0f;
        if(p2 > p1){
            r = w1;
            if(r < p1){
                return float.NaN;
            }else if(r > p2){
                return float.NaN;
            }
        }else{
            r = w2;
            if(r > p1){
                return float.NaN;
            }else if(r < p2){
                return float.NaN;
            }
        }
        return r;

    }

    public virtual void checkCollision(StaticGameObject obj) {

        // Tests the x, y and z faces in that order; the first face crossed inside the box's range
        // on the other two axes decides the bounce and returns.
        Cillinder cil = obj.Cillinder;
        if (cil == null) {
            return;
        }
        if(obj is Player){
            // Players who have just kicked or lost the ball are ignored.
            if(((Player)obj).ha_chutado > 0){
                return;
            }
            // si ha perdido la pelota pues sigue siendo su posicion
            if(((Player)obj).ha_perdido_balon > 0){
                return;
            }
        }

        // certeza en el control de la pelota, la dureza por ser dribling
        // enviaremos la pelota mucho menos dura
        float softness = obj.Softness;
        // Grows the box by its own velocity so that a moving player sweeps the space it covers
        // this turn; this changes the object that Cillinder returned.
        cil.recalcMaxCil();

        // checks collision on x asix
        // se ha chocado de frente, se compara la x actual con la x de la pelota menos
        // su velocidad, si la pelota se mete dentro del cilindro
        // osea si la pelota se tiene que parar antes
        float x_tmp = selectWall(x, x2, cil.x1, cil.x2);
        if(!float.IsNaN(x_tmp)){
            // Interpolates y, then z, at the crossing along the segment; z is taken as absolute
            // because the ground mirrors negative heights.
            float ty_tmp = ((y2 - y)/(x2 - x))*(x_tmp - x) + y;
            if(ty_tmp >= cil.y1 && ty_tmp <= cil.y2){


                float tz_tmp = ((z2 - z)/(x2 - x))*(x_tmp - x) + z;

                if(tz_tmp < 0){
                    tz_tmp = -tz_tmp;
                }

                if(tz_tmp >= cil.z1 && tz_tmp <= cil.z2) {

                    if(obj is Player && ((Player)obj)._action == Player.JUMPING){
                        softness = 1.1f;
                    }
                    // Reverses the component normal to the face, scales all three by softness, and
                    // adds the box velocity scaled the same way; a jumping player's 1.1 sends the
                    // ball back faster.
                    vx2 = -vx2 * softness;
                    vy2 = vy2 * softness;
                    vz2 = vz2 * softness;

                    vx2 += cil.vx * softness;
                    vy2 += cil.vy * softness;
                    vz2 += cil.vz * softness;

                    // Places the ball on the face so it does not end inside the box.
                    x2 = x_tmp;
                    touchPlayer(obj);
                    // Both teams' offside state is refreshed after each x or y face contact; on
                    // the z face this happens only for players.
                    GameStates.teams[1].updateOffside();
                    GameStates.teams[0].updateOffside();

                    return;
                }
            }
        }

        // checks collision on y asix
        float y_tmp = selectWall(y, y2, cil.y1, cil.y2);
        if(!float.IsNaN(y_tmp)){
            x_tmp = ((x2 - x)/(y2 - y))*(y_tmp - y) + x;
            if(x_tmp >= cil.x1 && x_tmp <= cil.x2){

                float tz_tmp = ((z2 - z)/(y2 - y))*(y_tmp - y) + z;

                if(tz_tmp < 0){
                    tz_tmp = -tz_tmp;
                }

                if(tz_tmp >= cil.z1 && tz_tmp <= cil.z2) {

                    if(obj is Player && ((Player)obj)._action == Player.JUMPING){
                        softness = 1.1f;
                    }

                    vy2 = -vy2 * softness;
                    vx2 = vx2 * softness;
                    vz2 = vz2 * softness;

                    vx2 += cil.vx * softness;
                    vy2 += cil.vy * softness;
                    vz2 += cil.vz * softness;

                    y2 = y_tmp;
                    touchPlayer(obj);
                    GameStates.teams[1].updateOffside();
                    GameStates.teams[0].updateOffside();

                    return;
                }
            }
        }

        // checks collision on z axis
        // comprueba si colisiona por debajo, pelota en el suelo

        float z_tmp = selectWall(z, z2, cil.z1, cil.z2);
        if(!float.IsNaN(z_tmp)){

            // un valor positivo
            if(z_tmp < 0){
                z_tmp = -z_tmp;
            }

            y_tmp = ((y2 - y)/(z2 - z))*(z_tmp - z) + y;
            if(y_tmp >= cil.y1 && y_tmp <= cil.y2){
                x_tmp = ((x2 - x)/(z2 - z))*(z_tmp - z) + x;
                if(x_tmp >= cil.x1 && x_tmp <= cil.x2){

                    if(obj is Player){
                        Player pla = (Player)obj;
                        if(pla._action == Player.JUMPING){
                            softness = 1.1f;
                        }

                        touchPlayer((Player)obj);
                        GameStates.teams[1].updateOffside();
                        GameStates.teams[0].updateOffside();

                        // velocidad a laque debe ir
                        float dest_vx = 0f;
                        float dest_vy = 0f;
                        float dest_vz = 2f;

                        // destino a la que le gustaria ir, esta desmarcado
                        float dest_free_ax = 422 + (Maths.random() * 154);
                        float dest_free_ay = 0;

                        if(pla._equipo == 0){ // va hacia delante
                            dest_free_ay = 0;
                        }else{ // hacia atras en el caso de portero
                            dest_free_ay = GameStates.MAXY;
                        }

                        float size = Maths.module(dest_free_ax - x2, dest_free_ay - y2);

                        dest_vx = 8 * (dest_free_ax - x2) / size;
                        dest_vy = 8 * (dest_free_ay - y2) / size;

                        vz2 = vz2 * -softness;
                        vx2 = vx2 * softness;
                        vy2 = vy2 * softness;

                        vx2 += cil.vx * softness;
                        vy2 += cil.vy * softness;
                        vz2 += cil.vz * softness;

                        // control de pelota

                        // dependiendo del player
                        // su juego_aereo y de su control de balon
                        float control = 5.0f * pla.prefs.tecnica/99 + pla.prefs.juego_aereo;
                        vx2 = (control * dest_vx + (10 - control) * vx2) / 10;
                        vy2 = (control * dest_vy + (10 - control) * vy2) / 10;
                        vz2 = (control * dest_vz + (10 - control) * vz2) / 10;

                    }else{
                        // Boxes that are not players give a plain reflection off the face.
                        vz2 = vz2 * -softness;
                        vx2 = vx2 * softness;
                        vy2 = vy2 * softness;

                        vx2 += cil.vx * softness;
                        vy2 += cil.vy * softness;
                        vz2 += cil.vz * softness;
                    }

                    z2 = z_tmp;

                    return;
                }

            }
        }
    }

    private float MaxVolume {
        get{
            // Total speed over 50, capped at 1; speeds 10, 10 and 5 give 0.5.
            float volume = (Math.Abs(vx) + Math.Abs(vy) + Math.Abs(vz))/50;
            if(volume > 1){
                volume = 1;
            }
            return volume;
        }
    }
    private float MaxVolumeZ {
        get{
            // Vertical speed only, and below 0.05 it is treated as silent.
            float volume = (Math.Abs(vz))/50;
            if(volume > 1){
                volume = 1;
            }
            if(volume < 0.05f){
                volume = 0;
            }
            return volume;
        }
    }
    private void touchPlayer(StaticGameObject obj){
        float volume = MaxVolume;
        // Sets colision and records the last toucher; a player also goes through
        // GameStates.playerTouchedBall.
        Sounds.addAudio(obj.sound_bota, volume);
        colision = true;

        if(obj is Player){
            Player o = (Player)obj;
            GameStates.LastTeamTouch = o;
            GameStates.playerTouchedBall(o);

            // A low ball (height 6 or less) stops dead at the player's position, which lets the
            // player carry it.
            if(z <= 6){
                vz2 = 0;
                vy2 = 0;
                vx2 = 0;
                z2 = 0;

                y2 = o.y;
                x2 = o.x;
            }

            // A tackling player is marked as having reached the ball.
            if(o._action == Player.TACKLE){
                o.has_touched_ball = true;
            }
        }else if(obj is Keeper){
            Keeper o = (Keeper)obj;
            GameStates.LastTeamTouch = o;
        }
    }


    private void updateDestination(){
        // A held ball keeps its own position as the destination, with no simulation.
        if(GameStates.player_has_ball != null && GameStates.player_has_ball.hasBall(this)){
            destination_x = x;
            destination_y = y;
            return;
        }

        // calcula su futura posicion hasta el infinito
        BallGameObject sim = new BallGameObject(x, y);
        // The prediction copy plays no bounce sounds, since checkSuelo requires sound_bota > 0.
        sim.sound_bota = 0;
        sim.x = x;
        sim.y = y;
        sim.z = z;
        sim.vx = vx;
        sim.vy = vy;
        sim.vz = vz;
        sim.ax = ax;
        sim.ay = ay;

        bool went_high = false;
        // Steps the copy with the same physics until every speed is at most 1, capped at 1000
        // steps.
        for(long i = 0; (Math.Abs(sim.vx) > 1 || Math.Abs(sim.vy) > 1 || Math.Abs(sim.vz) > 1 || (went_high && z < 40)) && i < 1000; i++){
            if(sim.z > 50){
                went_high = true;
            }
            sim.updateStatusInside(i, players);
        }

        destination_x = sim.x;
        destination_y = sim.y;
        x_first_bote = sim.x_first_bote;
        y_first_bote = sim.y_first_bote;

        // The first recorded bounce wins as the destination; with no bounce, the final resting
        // point is stored in both.
        if(x_first_bote > -1000){
            destination_x = x_first_bote;
            destination_y = y_first_bote;
        }else{
            x_first_bote = sim.x;
            y_first_bote = sim.y;
        }

    }

    public virtual void getPositions(System.Text.StringBuilder sb){
        // Writes "[x,y,z,destination_x,destination_y]" with each value truncated toward zero.
        sb.Append("[");
        sb.Append((int)x);
        sb.Append(",");
        sb.Append((int)y);
        sb.Append(",");
        sb.Append((int)z);
        sb.Append(",");
        sb.Append((int)destination_x);
        sb.Append(",");
        sb.Append((int)destination_y);
        sb.Append("]");
    }

    public static float[] buscarFuerzaShoot(float distancia, int tipo){
        // Any tipo other than 0 or 1 is treated as 0.
        if(tipo != 0 && tipo != 1){
            tipo = 0;
        }
        int i = 0;
        // Returns the first row whose first column is at least distancia, or the last row when
        // none is; distancia 200 in group 0 gives the row starting 212.
        while(i < fuerza_shoot[tipo].Length && distancia > fuerza_shoot[tipo][i][0]){
            i++;
        }
        if(i < fuerza_shoot[tipo].Length){
            return fuerza_shoot[tipo][i];
        }
        return fuerza_shoot[tipo][fuerza_shoot[tipo].Length - 1];
    }

    public virtual int Angulo {
        get{
            // Heading in degrees with y negated, so a ball moving toward y 0 (vx 0, vy -5) gives
            // 90.
            return (int)(180 * Math.Atan2(-vy, vx) / Math.PI);
        }
    }

    public virtual bool getVaAGol(int control_s_force, float control_s_x, float control_s_y, float control_dirx,
        float control_diry, Player player_controlado) {

        // Returns the flag set by shoot or updateVaAGol; none of the parameters are read.
        return va_a_gol;
    }

    public virtual void chutar(int control_s_force, float control_s_x, float control_s_y, float control_dirx,
        float control_diry, Player player_controlado){

        // Restarts the counter that updateStatus increments.
        turnos_since_shoot = 0;
        // This local z is the initial vertical speed; control_s_y 0.5 gives 12.
        float z = 8 + 8 * control_s_y;

        if(! (player_controlado is Keeper)){
            if(player_controlado._action == Player.BAND){
                // During a band action, force is capped at 25.
                if(control_s_force > 25){
                    control_s_force = 25; // no puede chutar duro
                }
            }
        }

        // dirx 0 .. 5
        float module = (float)Math.Sqrt(control_dirx * control_dirx + control_diry * control_diry);

        // The direction is scaled by force times 0.38; dirx 1 with force 50 gives vx 19, and a
        // zero direction gives no horizontal speed.
        float kick_vx = module > 0 ? control_dirx * control_s_force * 0.38f : 0;
        float kick_vy = module > 0 ? control_diry * control_s_force * 0.38f : 0;

        shoot(kick_vx, kick_vy ,z);

        // si pega bota, cambiamos la direccion
        if(!(player_controlado is Keeper)){
            if(player_controlado._action == Player.SHOOTING){
                // A shooting player or a kicking keeper turns to face the kick.
                player_controlado.Direction = player_controlado.getDirection(kick_vx, kick_vy);
            }
        }else if(player_controlado is Keeper){
            if(((Keeper)player_controlado).accion == Keeper.ACCION_CHUTAR){
                player_controlado.Direction = player_controlado.getDirection(kick_vx, kick_vy);
            }
        }

        // Side input becomes spin perpendicular to the kick direction, with magnitude 0.5 per unit
        // of input. dirx 1, diry 0 and control_s_x 1 give ax 0 and ay -0.5.
        if(control_s_x != 0){
            float pow = -control_s_x; // -1 .. 1
            double atan = Math.Atan2( control_diry, control_dirx); // -PI .. PI
            atan += Math.PI / 2.0;
            double spin = pow * 0.5;
            ax = (float)(spin * Math.Cos(atan));
            ay = (float)(spin * Math.Sin(atan));
        }else{
            ax = 0;
            ay = 0;
        }
    }

}
}
