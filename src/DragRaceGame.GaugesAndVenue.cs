/*
 * Turns the player racer's state into HUD feedback and builds or tears down the 3D venue.
 * updateGauge reads racers[playerIndex] and maps its values onto needle rotations, pedal
 * positions, percentage labels, tire bars, nitrous and damage visibility, and a two-step pedal
 * tutorial. CreateVenue calls DestroyVenue first when venue_loaded is set. It then lays out track
 * pieces along z, mirrored guardrails and ground planes on both sides, and grandstand rows,
 * keeping every object and component in jagged arrays that DestroyVenue later walks. Both methods
 * depend on those arrays having the same shape: PIECES by two sides, plus per-rail collider
 * arrays.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using UnityEngine.Purchasing;

public partial class DragRaceGame : MonoBehaviour, IStoreListener {

    /// <summary>
    /// Reads only the player's racer and writes HUD transforms and widgets; it keeps its own
    /// show/hide flags so enabled states change only when a condition flips, not every call.
    /// </summary>
    private void updateGauge() {
        // Needles rest at 90 degrees about z and turn clockwise as the value grows; EngineRpm 30
        // gives 60, so the needle sits at 30 degrees. Abs makes a negative rpm turn it the same
        // way.
        ndl_rpm_rotation_z = Mathf.Abs(racers [playerIndex].EngineRpm)*2;
        ndl_rpm.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 90 - ndl_rpm_rotation_z));

        // Only forward velocity counts here; Velocity.z of 1.2 gives 60 and a needle angle of 30,
        // and a negative z turns the needle past its rest point.
        ndl_speed_rotation_z = racers [playerIndex].Velocity.z*50;
        ndl_speed.transform.rotation = Quaternion.Euler (new Vector3(0f, 0f, 90 - ndl_speed_rotation_z));

        // The temperature needle starts at 0 degrees rather than 90, and its angle is the racer's
        // temp value taken directly.
        ndl_temp_rotation_z = racers[playerIndex].temp;
        ndl_temp.transform.rotation = Quaternion.Euler (new Vector3(0f, 0f, -ndl_temp_rotation_z));

        // The clutch pedal rises with clutch_amt, from y 0 up to 0.6 of the screen height; on a
        // 1000-pixel-high screen, clutch_amt 0.5 puts it at 300.
        lpedal.transform.position = new Vector3(lpedal.transform.position.x, (Screen.height * 0.6f)*racers[playerIndex].clutch_amt + Screen.height * 0f,0f);
        // The gas pedal moves downward as accel_amt grows: at 0 it sits at 0.85 of the screen
        // height, at 1 at 0.10. On a 1000-pixel screen, 0.5 gives 475.
        rpedal.transform.position = new Vector3(rpedal.transform.position.x,Screen.height - (Screen.height * 0.15f)-(Screen.height*0.75f)*racers[playerIndex].accel_amt,0f);


        // The int cast truncates, so 0.999 shows as "%99"; the shadow text and the front text
        // always get the same string.
        clutch_text_bg.text = clutch_text.text = "%" + (int) (racers [playerIndex].clutch_amt * 100);
        accel_text_bg.text = accel_text.text = "%" + (int)(racers [playerIndex].accel_amt * 100);

        // Nitrous UI is handled only when the NOS part is marked bought, with the value 1, in
        // part_bought at the index pair PLib.GP_NOS gives.
        if (racers [playerIndex].part_bought [PLib.GP_NOS [0]] [PLib.GP_NOS [1]] == 1) {
            if (showing_nitrous == false) {
                // The button is shown only at the start line, with both pedals above zero and
                // nitrous left; showing_nitrous then switches to the hide test below.
                if (racers [playerIndex].dr_at_line == true && racers [playerIndex].clutch_amt > 0f && racers [playerIndex].accel_amt > 0f && racers [playerIndex].nitrous_amount > 0) {
                    nitrous_button.enabled = true;
                    showing_nitrous = true;
                }
            } else {
                // Running out of nitrous, or releasing both pedals fully, hides the button and
                // also clears doing_nitrous, so a hidden button never leaves nitrous running.
                if (racers [playerIndex].nitrous_amount <= 0 || (racers [playerIndex].clutch_amt == 0 && racers [playerIndex].accel_amt == 0)) {
                    nitrous_button.enabled = false;
                    racers [playerIndex].doing_nitrous = false;
                    showing_nitrous = false;
                }
            }
        }

        // damage_indicator_on mirrors the widget state, so enabled is written only on the frames
        // where damage_on changes.
        if (racers [playerIndex].damage_on && !damage_indicator_on) {
            damage_indicator.enabled = true;
            damage_indicator_on = true;
        } else if (!racers [playerIndex].damage_on && damage_indicator_on) {
            damage_indicator.enabled = false;
            damage_indicator_on = false;
        }

        // Bar widths use 94 units for a value of 1, at a fixed height of 14; tire_condition 0.5
        // draws a 47-wide bar.
        tire_life_rt.sizeDelta = new Vector2( 94*racers[playerIndex].tire_condition,14);

        // The tire temperature bar has three segments. The cool segment follows 94 * tire_temp up
        // to 0.68, then stays at its full 63.92, which is 94 * 0.68.
        if (racers [playerIndex].tire_temp < 0.68) {
            tire_temp_cool_rt.sizeDelta = new Vector2 (94 * racers [playerIndex].tire_temp, 14);
        } else {
            tire_temp_cool_rt.sizeDelta = new Vector2 (63.92f, 14);
        }

        // The warm segment covers temps between 0.67 and 0.93. Below 0.67 it is disabled; from
        // 0.93 up it stays at its full width.
        if (racers [playerIndex].tire_temp < 0.93) {
            if (racers [playerIndex].tire_temp > 0.67f) {
                if (!tire_temp_warm.isActiveAndEnabled) {
                    tire_temp_warm.enabled = true;
                }
                // The width is measured from 0.67, so tire_temp 0.8 gives 94 * 0.13 = 12.22 next
                // to a full cool segment, and the hot segment stays off.
                tire_temp_warm_rt.sizeDelta = new Vector2 ((94 * (racers [playerIndex].tire_temp - 0.67f)), 14);
            } else if (tire_temp_warm.isActiveAndEnabled) {
                tire_temp_warm.enabled = false;
            }
        } else {
            // 24.44 is 94 * 0.26, the full span from 0.67 to 0.93. The enabled state is left as it
            // was when the temperature passed through the warm range.
            tire_temp_warm_rt.sizeDelta = new Vector2 (24.44f, 14);
        }

        // The hot segment grows from 0.92, so tire_temp 1.0 gives 94 * 0.08 = 7.52.
        if (racers [playerIndex].tire_temp > 0.92f) {
            if (!tire_temp_hot.isActiveAndEnabled) {
                tire_temp_hot.enabled = true;
            }
            tire_temp_hot_rt.sizeDelta = new Vector2 ((94 * (racers [playerIndex].tire_temp - 0.92f)), 14);
        } else if (tire_temp_hot.isActiveAndEnabled) {
            tire_temp_hot.enabled = false;
        }

        // The tutorial advances in order: step 0 waits for nearly full gas, step 1 waits for
        // nearly full clutch, and then tutorial_run is cleared so this block stops running.
        if (tutorial_run) {
            if (tutorial_step == 0) {
                // The hint image slides 10 pixels per call downward from the gas pedal and wraps
                // back to the pedal after 0.88 of the screen height, which repeats the motion of
                // pressing the pedal.
                tutorial_gas_pedal_y += 10;
                if (tutorial_gas_pedal_y > (Screen.height * 0.88f)) {
                    tutorial_gas_pedal_y = 0;
                    tutorial_gas_pedal.transform.position = new Vector3(rpedal.transform.position.x,rpedal.transform.position.y,0);
                }
                tutorial_gas_pedal.transform.position = new Vector3(tutorial_gas_pedal.transform.position.x,rpedal.transform.position.y - tutorial_gas_pedal_y,0);

                tutorial_gas.transform.position = new Vector3 (rpedal.transform.position.x-(Screen.width*0.35f),rpedal.transform.position.y-(Screen.height*0.05f), 0);
                // Gas above 0.95 ends step 0. It resets the clutch hint offset so step 1 starts at
                // its pedal, and moves the gas label off screen to 10000,10000 rather than
                // disabling it.
                if (racers [playerIndex].accel_amt > 0.95f) {
                    tutorial_step = 1;
                    tutorial_gas_pedal.enabled = false;
                    tutorial_clutch_pedal_y = 0;
                    tutorial_gas.transform.position = new Vector3 (10000, 10000, 0);
                }
            } else if (tutorial_step == 1) {

                // The clutch hint moves upward from the clutch pedal, matching the clutch pedal
                // rising as clutch_amt grows, and wraps at 0.78 of the screen height.
                tutorial_clutch_pedal_y += 10;
                if (tutorial_clutch_pedal_y > (Screen.height * 0.78f)) {
                    tutorial_clutch_pedal_y = 0;
                    tutorial_clutch_pedal.transform.position = new Vector3(lpedal.transform.position.x,lpedal.transform.position.y,0);
                }
                tutorial_clutch_pedal.transform.position = new Vector3(lpedal.transform.position.x,lpedal.transform.position.y + tutorial_clutch_pedal_y,0);

                tutorial_clutch.transform.position = new Vector3 (lpedal.transform.position.x+(Screen.width*0.35f),lpedal.transform.position.y+(Screen.height*0.15f), 0);

                // Clutch above 0.95 finishes the tutorial. It hides the clutch hint, then moves
                // the clutch label and tutorial_stop off screen.
                if (racers [playerIndex].clutch_amt > 0.95f) {
                    tutorial_run = false;
                    tutorial_clutch_pedal.enabled = false;
                    tutorial_clutch.enabled = false;
                    tutorial_clutch.transform.position = new Vector3 (10000, 10000, 0);
                    tutorial_stop.transform.position = new Vector3 (10000, 10000, 0);
                }

            }
        }
    }

    private void updateTutorial() {
        
    }

    /// <summary>
    /// Destroys everything CreateVenue built, using the same array shapes. Arrays are not cleared,
    /// so CreateVenue must reallocate them before use.
    /// </summary>
    private void DestroyVenue() {
        // Each try groups related objects. An exception, such as an unallocated row, abandons only
        // the rest of that group, and the method moves on to the next group.
        try {
            for (int i = 0; i < PIECES; i++) {
                DestroyImmediate (track_piece [i]);
                DestroyImmediate (track_piece_rb [i]);
                DestroyImmediate (track_piece_mr [i]);
                DestroyImmediate (track_piece_bc [i]);
                for (int j = 0; j < 2; j++) {
                    DestroyImmediate (guardrail [i] [j]);
                    DestroyImmediate (guardrail_rb [i] [j]);
                    DestroyImmediate (guardrail_mr [i] [j]);
                    for (int k = 0; k < guardrail_bc [i] [j].Length; k++) {
                        DestroyImmediate (guardrail_bc [i] [j] [k]);
                    }
                    DestroyImmediate (grass [i] [j]);
                }
            }

            for (int i = 0; i < grandstand.Length; i++) {
                for (int j = 0; j < 2; j++) {
                    DestroyImmediate (grandstand [i] [j]);
                    DestroyImmediate (grandstand_rb [i] [j]);
                    DestroyImmediate (grandstand_mr [i] [j]);
                }
            }
        } catch {
        }
        // Scene objects get one try per element, so a failure on one entry does not stop the
        // others from being destroyed.
        for (int i = 0; i < scene_objects.Length; i++) {
            try {
                DestroyImmediate (scene_objects [i]);
                DestroyImmediate (scene_objects_rb [i]);
                DestroyImmediate (scene_objects_bc [i]);
            } catch {}
        }
        // The start line, building and tree share a block; the light arrays are walked as 2 by 2,
        // with 2 small bulbs and 5 big bulbs and lights per position.
        try {
            DestroyImmediate (start_line);
            DestroyImmediate (building);
            DestroyImmediate (tree);
            for (int k = 0; k < 2; k++) {
                for (int j = 0; j < 2; j++) {
                    for (int i = 0; i < 2; i++) {
                        DestroyImmediate (tree_bulb_small [k] [j] [i]);
                        DestroyImmediate (tree_bulb_small_mr [k] [j] [i]);
                    }
                    for (int i = 0; i < 5; i++) {
                        DestroyImmediate (tree_bulb_big [k] [j] [i]);
                        DestroyImmediate (tree_bulb_big_mr [k] [j] [i]);
                        DestroyImmediate (tree_light_go [k] [j] [i]);
                        DestroyImmediate (tree_light [k] [j] [i]);
                    }
                }
            }
        } catch {
        }
        try {
            for (int i = 0; i < overrun_track_piece.Length; i++) {
                DestroyImmediate (overrun_track_piece [i]);
                DestroyImmediate (overrun_track_piece_rb [i]);
                DestroyImmediate (overrun_track_piece_mr [i]);
                DestroyImmediate (overrun_track_piece_bc [i]);
            }
        } catch {
        }
        // Overrun grass is walked over an x_overrun_pieces by y_overrun_pieces grid, with a try
        // around each cell and around each collider.
        for (int j = 0; j < x_overrun_pieces; j++) {
            for (int i = 0; i < y_overrun_pieces; i++) {
                try {
                    DestroyImmediate (overrun_grass [j] [i]);
                    DestroyImmediate (overrun_grass_rb [j] [i]);
                    DestroyImmediate (overrun_grass_mr [j] [i]);
                    for (int k = 0; k < overrun_grass_bc [j] [i].Length; k++) {
                        try {
                            DestroyImmediate (overrun_grass_bc [j] [i] [k]);
                        } catch {}
                    }
                } catch {}
            }
        }
        try {
            DestroyImmediate (finish_line);
            for (int i = 0; i < 2; i++) {
                DestroyImmediate (finish_board [i]);
            }
        } catch {
        }
    }

    /// <summary>
    /// Rebuilds the venue chosen by the venue index. The venue_* tables pick which track, ground,
    /// guardrail, grandstand and texture sets are used.
    /// </summary>
    private void CreateVenue() {
        print("creating venue");
        // Reloading over an existing venue destroys the old objects first, so two track layouts
        // never coexist.
        if (venue_loaded) {
            DestroyVenue ();
        }

        venue_loaded = false;

        terrain_big_t = null;
        // Ground textures are loaded by name from Resources; the normal map uses the same name
        // with "_normalmap" added.
        terrain_big_t = (Texture2D)Resources.Load ("Texture/"+venue_terrain_string[venue_ground[venue]]);
        terrain_big_t_normal = null;
        terrain_big_t_normal = (Texture2D)Resources.Load ("Texture/"+venue_terrain_string[venue_ground[venue]]+"_normalmap");

        // Outer arrays are recreated for every build, so DestroyVenue always walks the arrays from
        // the latest build.
        track_piece = new GameObject[PIECES];
        track_piece_rb = new Rigidbody[PIECES];
        track_piece_mr = new MeshRenderer[PIECES];
        track_piece_bc = new BoxCollider[PIECES];
        guardrail = new GameObject[PIECES][];
        guardrail_rb = new Rigidbody[PIECES][];
        guardrail_mr = new MeshRenderer[PIECES][];
        guardrail_bc = new BoxCollider[PIECES][][];
        grass = new GameObject[PIECES][];
        grass_mr = new MeshRenderer[PIECES][];

        for (int i = 0; i < PIECES; i++) {
            // Pieces are laid end to end along z, starting from the current track_piece_last. If
            // it starts at 0 and TRACK_PIECE_LENGTH is 5, pieces sit at 0, 5, 10 and so on.
            track_piece_v.z = track_piece_last;

			track_piece_last += TRACK_PIECE_LENGTH;

            track_piece [i] = null;
            track_piece_rb [i] = null;
            track_piece_mr [i] = null;

            // Each piece is marked static and given a collider 25 wide and 2 deep, centred 1 below
            // the piece so its top lies at the piece's own height.
            track_piece [i] = Instantiate(Resources.Load("track"), track_piece_v, new Quaternion(0f, 0f, 0f, 0f)) as GameObject;
            track_piece[i].isStatic = true;
            track_piece_mr [i] = track_piece [i].GetComponentInChildren<MeshRenderer> ();
            // Reading .material after assigning sharedMaterial gives each renderer its own
            // material instance, so the texture and shininess settings apply per piece.
            track_piece_mr [i].sharedMaterial = new Material(Shader.Find("Mobile/Bumped Specular"));
            track_piece_mr [i].material.SetFloat ("_Shininess", 0.145f);
            track_piece_mr [i].material.mainTexture = track_t[venue_track[venue]];
            track_piece_mr [i].material.SetTexture ("_BumpMap",track_t_normal[venue_track[venue]]);
            track_piece_mr [i].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            track_piece_mr [i].reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
            track_piece_mr [i].motionVectors = false;
            // Only the x scale depends on the track type; length and height stay at 1.
            track_piece[i].transform.localScale = new Vector3 (track_x_scale [venue_track[venue]], 1f, 1f);

            // A kinematic Rigidbody lets the track take part in collisions without being moved by
            // physics.
            track_piece_rb [i] = track_piece [i].AddComponent<Rigidbody> ();
            track_piece_rb[i].isKinematic = true;
            track_piece_bc [i] = track_piece [i].AddComponent<BoxCollider> ();
            track_piece_bc [i].center = new Vector3 (0,  -1, 0);
            track_piece_bc [i].size = new Vector3 (25,  2, 5);

            // Pieces whose z lies strictly inside the venue's infield range get ground_type 1.
            // Their side planes then use the asphalt texture instead of the terrain texture.
            if (track_piece_v.z > infield_min_z[venue] && track_piece_v.z < infield_max_z[venue]) {
                ground_type = 1;
            } else {
                ground_type = 0;
            }

            guardrail[i] = new GameObject[2];
            guardrail_rb[i] = new Rigidbody[2];
            guardrail_mr[i] = new MeshRenderer[2];
            guardrail_bc[i] = new BoxCollider[2][];
            grass[i] = new GameObject[2];
            grass_mr[i] = new MeshRenderer[2];

            //One pass per track side; multiplicator[] mirrors the x position
            for (int j = 0; j < 2; j++) {
                // Two collider slots are allocated for every side, even on the first pieces that
                // get no rail, so DestroyVenue can read their Length.
                guardrail_bc[i] [j] = new BoxCollider[2];

				//The first 5 track pieces get no guardrails
                if (i > 4) {
                    // The rail's x offset is multiplied by multiplicator[j], which places the two
                    // sides on opposite sides of the track at the same z.
                    guardrail [i] [j] = Instantiate (Resources.Load (guard_m_string [venue_guardrail[venue]]), new Vector3 (
                                                         (track_piece_v.x - guardrail_offset_x[venue_guardrail[venue]]) * multiplicator[j],
                                                         track_piece_v.y,
                                                         track_piece_v.z), new Quaternion (0f, 180 * j, 0f, 0f)) as GameObject;
                    guardrail_mr [i] [j] = guardrail [i] [j].GetComponentInChildren<MeshRenderer> ();

                    // Guardrail type 2 uses the shared transparent material; all other types get a
                    // new bumped specular material.
                    if (venue_guardrail [venue] == 2) {
                        print ("set material to standard cutout");
                        guardrail_mr [i] [j].sharedMaterial = transparent;
                    } else {
                        guardrail_mr [i] [j].sharedMaterial = new Material (Shader.Find ("Mobile/Bumped Specular"));
                    }

                    guardrail_mr [i] [j].material.mainTexture = venue_t [venue_texture_type[venue]];
                    guardrail_mr [i] [j].material.SetTexture ("_BumpMap", venue_t_normal [venue_texture_type[venue]]);
                    guardrail_mr [i] [j].reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
                    guardrail_mr [i] [j].motionVectors = false;
                    // Unlike the track, rails get a non-kinematic 500-mass Rigidbody, so physics
                    // can move them when they are hit.
                    guardrail_rb [i] [j] = guardrail [i] [j].AddComponent<Rigidbody> ();
                    guardrail_rb [i] [j].mass = 500f;
                    guardrail_rb [i] [j].angularDrag = 0;
                    // The first collider comes from the per-type table as a centre and size pair;
                    // the second has fixed dimensions for every rail type.
                    guardrail_bc [i] [j] [0] = guardrail [i] [j].AddComponent<BoxCollider> ();
                    guardrail_bc [i] [j] [0].center = guardrail_box_colliders[venue_guardrail[venue]][0];
                    guardrail_bc [i] [j] [0].size = guardrail_box_colliders[venue_guardrail[venue]][1];
                    guardrail_bc [i] [j] [1] = guardrail [i] [j].AddComponent<BoxCollider> ();
                    guardrail_bc [i] [j] [1].center = new Vector3 (-0.01337962f, 0.01163664f, -0.04267886f);
                    guardrail_bc [i] [j] [1].size = new Vector3 (0.2986211f, 0.02045106f, 0.251646f);
                }

                //creating a grass plane and instantiating textures
                grass [i] [j] = Instantiate (Resources.Load (ground_m_string[venue_ground[venue]]), new Vector3 (
                                                 (track_piece_v.x + TRACK_PIECE_LENGTH * 2.088f) * multiplicator[j],
                                                 track_piece_v.y - 0.01f,
                                                 track_piece_v.z), Quaternion.Euler (0f, 90 * UnityEngine.Random.Range(0,4), 0f)) as GameObject;
                // The ground plane created above is offset by 2.088 track lengths, mirrored by
                // side, sits 0.01 below the track, and is turned by a random multiple of 90
                // degrees (Random.Range(0,4) gives 0 to 3).
                grass [i] [j].isStatic = true;
                grass [i] [j].transform.localScale = new Vector3 (3f, 1f, 1f);
                grass_mr [i] [j] = grass [i] [j].GetComponentInChildren<MeshRenderer> ();

                grass_mr [i] [j].sharedMaterial = new Material (Shader.Find ("Mobile/Bumped Diffuse"));
                grass_mr [i] [j].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                grass_mr [i] [j].reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
                grass_mr [i] [j].motionVectors = false;

                //This is so that infield different from outside sides track textures appear
                if (ground_type == 1) {
                    grass_mr [i] [j].material.mainTexture = asphalt_t [venue_track [venue]];
                } else {
                    grass_mr [i] [j].material.mainTexture = terrain_big_t;
                    grass_mr [i] [j].material.SetTexture ("_BumpMap", terrain_big_t_normal);
                }
            }
        }

        // The grandstand outer arrays must already exist with a matching length; only their inner
        // pairs are created here.
        for (int i = 0; i < grandstand.Length; i++) {
            grandstand [i] = new GameObject[2];
            grandstand_rb [i] = new Rigidbody[2];
            grandstand_mr [i] = new MeshRenderer[2];
            grandstand_bc [i] = new BoxCollider[2];
            for (int j = 0; j < 2; j++) {

                //This hacky thing is done so that things face the inside of the track

                if (i == 0) {
                    // Only the first row is angled toward the track, by ± grandstand_rotate. Its x
                    // is shifted by rotate/2.5, with opposite signs per side; later rows face
                    // straight.
                    if (j == 0) {
                        grandstand_rotation = -grandstand_rotate [venue_grandstand[venue]];
                        grandstand_rotation_x_fix = grandstand_rotate [venue_grandstand[venue]] / 2.5f;
                    } else {
                        grandstand_rotation = grandstand_rotate [venue_grandstand[venue]];
                        grandstand_rotation_x_fix = grandstand_rotate [venue_grandstand[venue]] / -2.5f;
                    }
                } else {
                    grandstand_rotation = 0;
                    grandstand_rotation_x_fix = 0;
                }

                // x uses track_piece_v.x as left by the track loop; z starts at 18 and steps by
                // grandstand_z_mult * grandstand_z * 2 per row.
                grandstand [i] [j] = Instantiate(Resources.Load(grandstand_m_string[venue_grandstand[venue]]),new Vector3(
                                                     track_piece_v.x - grandstand_offset_x[venue_grandstand[venue]]*3 * multiplicator[j] + grandstand_rotation_x_fix,
                                                     track_piece_v.y + grandstand_offset_y[venue_grandstand[venue]],
                                                     18+(i*(grandstand_z_mult[venue_grandstand[venue]]*(grandstand_z*2)))
                                                 ),Quaternion.Euler(new Vector3(0f,180*j+grandstand_rotation,0f))) as GameObject;
                
                grandstand[i][j].isStatic = true;
                grandstand [i] [j].transform.localScale = new Vector3 (3f, 3f, 3f);

                // Grandstands are kinematic like the track, and their box colliders are fixed for
                // every grandstand type.
                grandstand_rb [i] [j] = grandstand [i] [j].AddComponent<Rigidbody> ();
                grandstand_rb [i] [j].isKinematic = true;
                grandstand_mr [i] [j] = grandstand [i] [j].GetComponentInChildren<MeshRenderer> ();
                grandstand_mr [i] [j].material = new Material (Shader.Find ("Mobile/Bumped Specular"));
                grandstand_mr [i] [j].material.mainTexture = venue_t [venue_texture_type[venue]];
                grandstand_mr [i] [j].material.SetTexture ("_BumpMap", venue_t_normal [venue_texture_type[venue]]);
                grandstand_mr [i] [j].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                grandstand_mr [i] [j].receiveShadows = false;
                grandstand_mr [i] [j].reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
                grandstand_mr [i] [j].motionVectors = false;
                grandstand_bc [i] [j] = grandstand [i] [j].AddComponent<BoxCollider> ();
                grandstand_bc [i] [j].center = new Vector3 (-0.02f, 0.182f, -1.344f);
                grandstand_bc [i] [j].size = new Vector3 (0.0978f, 0.364f, 4.89f);
            }
        }

        // Start and finish are built after the track, and next_track_piece_to_move is reset so
        // piece handling starts again from index 0.
        CreateStart ();
        CreateFinish ();
        next_track_piece_to_move = 0;
        venue_loaded = true;

        // The tournament image and both location labels come from the same league and next_race
        // indices.
        location_img.texture = Resources.Load("Texture/Tournaments/"+season_img_string[league][next_race]) as Texture;
        location_text.text = season_tournament_locations [league] [next_race];
        location_text_bg.text = season_tournament_locations [league] [next_race];
    }
    
}
