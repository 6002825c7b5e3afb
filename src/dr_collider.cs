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

        // Match is on the rigidbody's name, so a colliding object with no rigidbody fails here
        // before any flag is set.
        if (col.rigidbody.name.Contains("track") || col.rigidbody.name.Contains("guard")){
            on_track = true;
        }else{
            on_track = false;
        }

        crashed = true;

        hit_track = true;
        col_pos = col.transform.position;
    }
    void OnCollisionStay(Collision col){
        if (col.rigidbody.name.Contains("track") || col.rigidbody.name.Contains("guard")){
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
        if (!col.GetComponent<Rigidbody>().name.Contains("wheel") 
            && !col.GetComponent<Rigidbody>().name.Contains("motor") 
            && !col.GetComponent<Rigidbody>().name.Contains("engine") 
            && !col.GetComponent<Rigidbody>().name.Contains("track") 
            && !col.GetComponent<Rigidbody>().name.Contains("terrain")
           ){
            // The name already excludes "track", so only "guard" sets on_track here.
            if (col.GetComponent<Rigidbody>().name.Contains("track") || col.GetComponent<Rigidbody>().name.Contains("guard")){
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
