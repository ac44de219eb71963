/*
 * Axis-aligned collision box with a velocity, tested by the ball against its faces. The
 * constructor orders each pair so that the first value is never greater than the second, and
 * recalcMaxCil stretches the box along its velocity.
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

public class Cillinder {
    public float x1;
    public float x2;

    public float y1;

    public float y2;

    public float z1;

    public float z2;

    public float vx;

    public float vy;

    public float vz;

    // cilindro para colisionar objetos
    public Cillinder(float x1, float x2, float y1, float y2, float z1, float z2, float vx, float vy, float vz) {
        // Bounds may come in either order; sorting them keeps the face tests in BallGameObject
        // valid.
        this.x1 = Math.Min(x1, x2);
        this.x2 = Math.Max(x1, x2);
        this.y1 = Math.Min(y1, y2);
        this.y2 = Math.Max(y1, y2);
        this.z1 = Math.Min(z1, z2);
        this.z2 = Math.Max(z1, z2);
        this.vx = vx;
        this.vy = vy;
        this.vz = vz;
    }


    /// <summary>
    /// Extends only the side the box moves toward; x 0..10 with vx -3 becomes -3..10. Every call
    /// extends the box again.
    /// </summary>
    public virtual void recalcMaxCil(){
        if(vx >= 0){
            x2 = x2 + vx;
        }else{
            x1 = x1 + vx;
        }
        if(vy >= 0){
            y2 = y2 + vy;
        }else{
            y1 = y1 + vy;
        }
        if(vz >= 0){
            z2 = z2 + vz;
        }else{
            z1 = z1 + vz;
        }
    }

}
}
