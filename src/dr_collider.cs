using UnityEngine;


/// <summary>
/// Sets crash flags on any collision, and on triggers from parts not named wheel, motor, engine,
/// track or terrain.
/// </summary>
public class dr_collider : MonoBehaviour{
    public bool crashed;
    public bool on_track;
    public Vector3 col_pos;

    public bool hit_track;
    public bool do_spark;

    void OnCollisionEnter(Collision col){

        // Match is on the name of the object hit: its rigidbody's, or the collider's own when it has
        // no rigidbody (a wall or the terrain).
        if (col.gameObject.name.Contains("track") || col.gameObject.name.Contains("guard")){
            on_track = true;
        }else{
            on_track = false;
        }

        crashed = true;

        hit_track = true;
        col_pos = col.transform.position;
    }
    void OnCollisionStay(Collision col){
        if (col.gameObject.name.Contains("track") || col.gameObject.name.Contains("guard")){
            on_track = true;
        }else{
            on_track = false;
        }

        col_pos = col.transform.position;

    }
    /// <summary>
    /// Leaving any contact clears on_track and hit_track; crashed stays true.
    /// </summary>
    void OnCollisionExit(Collision col){
        on_track = false;
        hit_track = false;

    }

    void OnTriggerEnter(Collider col){
        // Named as in the collisions: the attached rigidbody's object, else the collider's own.
        string n = col.attachedRigidbody != null ? col.attachedRigidbody.name : col.name;
        if (!n.Contains("wheel") 
            && !n.Contains("motor") 
            && !n.Contains("engine") 
            && !n.Contains("track") 
            && !n.Contains("terrain")
           ){
            // The name already excludes "track", so only "guard" sets on_track here.
            if (n.Contains("track") || n.Contains("guard")){
                on_track = true;
            }else{
                on_track = false;
            }
            crashed = true;
            hit_track = true;
            col_pos = col.transform.position;
        }
    }




}
