/*
 * Runs, frame by frame, the start of a two-lane drag race: burnout, rolling back or forward to the
 * start line, the light countdown, foul-start checks, and the reaction-time and elapsed-time
 * readouts. manageRaceOLD reads Time.deltaTime, so it must be called once per frame. Each racer
 * moves through the flags burnout_started, burnout_done/moving_to_line and dr_at_line; once the
 * required racers reach the line, dr_both_at_start switches to the countdown half. SetReactionTime
 * writes a racer's reaction time into its lane text and sets rt_set, which keeps it from being
 * written again. Racer 0 is shown in the lane2 texts and racer 1 in the lane1 texts.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


using UnityEngine.Purchasing;

public partial class DragRaceGame : MonoBehaviour, IStoreListener {

	/// <summary>
	/// Has two halves chosen by dr_both_at_start: staging each racer until it is at the line, then
	/// running the tree and foul checks. The reaction timer, elapsed time and small staging bulbs
	/// are then updated every frame, whichever half ran.
	/// </summary>
	void manageRaceOLD() {
		if (!dr_both_at_start) {
			
			// In a net race only the local racer (playerIndex) is staged here. Otherwise both
			// racers are.
			for (int a=0;a<2;a++) {
				
				if (!net_race || a==playerIndex) {
					
					// opD_net_race holds the index of the other racer. It is read later when
					// checking whether that racer is already at the line.
					if (a==0) {
						opD_net_race = 1;
					} else {
						opD_net_race = 0;
					}
					
					// A burnout starts on the first frame the clutch is held. Until then the racer
					// stays in this branch.
					if (!racers[a].burnout_started) {
						//burn out start?
						if (racers[a].clutch) {
							racers[a].burnout_started = true;
						}
					} else if (!racers[a].burnout_done || !racers[a].moving_to_line) {
						
						// The local player's jet car does not use up burnout time. Every other car
						// counts it down each frame.
						if (!(a==playerIndex && racers[playerIndex].jet)) {
							racers[a].burnout_time-=Time.deltaTime;
						}

						// The rear wheel has reached or passed the start line during the burnout.
						// The burnout ends at once, and the car must come back to the line.
						if (racers[a].wheel[1][0].transform.position.z>=START_LINE) {

							//burn out done
							if (!racers[a].burnout_done) {
								if (a==playerIndex) {//did this to prevent sound playing on other DR2 simulated car
									if (!racers[a].burn_out_touched_up) {
										racers[a].burn_out_touched_up = true;
										if (racers[a].clutch) {
											racers[a].purpose = racers[a].play;
											racers[a].toPlay = racers[a].SOUND_AFOSTOP;
											racers[a].playSound();
										}
										racers[a].afo_timer = 0;
										racers[a].afo_wait = 0.5f;
										
									}
									
								}
								// Marks the burnout finished, stops wheel spin and blocks the
								// pedals. This makes it run once per racer.
								racers[a].burnout_done=true;
								racers[a].spin_amt=0;
								
								racers[a].disablePedals(13);
								racers[a].releasePedals();
								accel_text.color = Color.white;
								clutch_text.color = Color.white;
							}
							
							
		
							// Jet cars skip waiting for a stop. They zero movement_radius and
							// reverse toward the line while past it (ThrottlePosition -30).
							if (racers[a].jet) {
								racers[a].movement_radius=0;
								if (racers[a].wheel[1][0].transform.position.z > START_LINE) {
									
									racers[a].moving_to_line=true;
									racers[a].gas = true;
									racers[a].clutch = true;
									racers[a].clutch_amt=1.0f;
									racers[a].accel_amt=0.25f;
									racers[a].ThrottlePosition=-30;
								}
							} else {
								
								// Other cars first coast down: each frame Velocity.z and
								// movement_radius shrink by 5% until Velocity.z drops below 0.001.
								// Only then does the car start moving to the line.
								if (racers[a].Velocity.z<0.001f) {
									
									racers[a].moving_to_line=true;
									
									if (a==0) {
										lane2_speed_bg_text.text="STAGING";
										lane2_speed_text.text="STAGING";
									} else {
										lane1_speed_bg_text.text="STAGING";
										lane1_speed_text.text="STAGING";
									}
									
									
									
									// The sign of ThrottlePosition sets the direction: -30 backs a
									// car that is past the line, and +30 drives a car that is
									// short of it. A wheel exactly on the line gets neither.
									if (racers[a].wheel[1][0].transform.position.z>START_LINE) {
										racers[a].gas = true;
										racers[a].clutch = true;
										racers[a].clutch_amt=1.0f;
										racers[a].accel_amt=0.25f;
										racers[a].ThrottlePosition=-30;
										
									} else if (racers[a].wheel[1][0].transform.position.z<START_LINE) {
										racers[a].gas = true;
										racers[a].clutch = true;
										racers[a].clutch_amt=1.0f;
										racers[a].accel_amt=0.25f;
										racers[a].ThrottlePosition=30;
										
									}
									
								} else {
									racers[a].clutch_amt=0;
									racers[a].accel_amt=0;
									racers[a].Velocity.z*=0.95f;
									racers[a].movement_radius*=0.95f;
								}
							}


						} else {
							
							
							
							// The burnout ends here, before reaching the line, only when the
							// clutch is released and burnout_time has run below zero.
							if (!racers[a].clutch && racers[a].burnout_time<0) {
								
								if (!racers[a].burnout_done) {
								if (a==playerIndex) {//did this to prevent sound playing on other DR2 simulated car
									if (!racers[a].burn_out_touched_up) {
										racers[a].burn_out_touched_up = true;
										if (racers[a].clutch) {
											racers[a].purpose = racers[a].play;
											racers[a].toPlay = racers[a].SOUND_AFOSTOP;
											racers[a].playSound();
										}
										racers[a].afo_timer = 0;
										racers[a].afo_wait = 0.5f;
										
									}
									
								}
									racers[a].burnout_done=true;
									racers[a].spin_amt=0;
									racers[a].releasePedals();
									racers[a].disablePedals(10);
									accel_text.color=Color.white;
									clutch_text.color=Color.white;
								}
								
								// Same stop-then-approach rule as above. moving_to_line_in_front
								// also records which side of the line the car starts from.
								if (racers[a].Velocity.z<0.001f) {
									
									racers[a].moving_to_line=true;
									
									if (racers[a].wheel[1][0].transform.position.z>START_LINE) {
										racers[a].gas = true;
										racers[a].clutch = true;
										racers[a].clutch_amt=1.0f;
										racers[a].accel_amt=0.25f;
										racers[a].ThrottlePosition=-30;
										racers[a].moving_to_line_in_front=true;
									} else if (racers[a].wheel[1][0].transform.position.z<START_LINE) {
										racers[a].gas = true;
										racers[a].clutch = true;
										racers[a].clutch_amt=1.0f;
										racers[a].accel_amt=0.25f;
										racers[a].ThrottlePosition=30;
										racers[a].moving_to_line_in_front=false;
									}
									
								} else {
									// While still rolling, movement_radius decays by 8% per frame.
									racers[a].movement_radius*=0.92f;
								}
							
						} }


					} else if (!racers[a].dr_at_line) {
						
						// The car is past the line and backs toward it.
						if (racers[a].wheel[1][0].transform.position.z>START_LINE) {
							
							
							// Within 5 units of the line the car creeps, with accel 0.05 and
							// throttle -5. Example: movement_radius -0.1 is pinned to -0.08, while
							// -0.02 shrinks by 7% each frame.
							if (racers[a].wheel[1][0].transform.position.z-START_LINE<5) {
								if (racers[a].movement_radius>-0.03f) {
									racers[a].movement_radius *= 0.93f;
								} else {
									racers[a].movement_radius = -0.08f;

								}

								racers[a].gas = true;
								racers[a].clutch = true;
								
								racers[a].clutch_amt=1.0f;
								racers[a].accel_amt=0.05f;
								racers[a].ThrottlePosition=-5;
							} else {
								racers[a].gas = true;
								racers[a].clutch = true;
								
								racers[a].clutch_amt=1.0f;
								racers[a].accel_amt=0.25f;
								racers[a].ThrottlePosition=-30;
							}
							
						} else if (racers[a].wheel[1][0].transform.position.z<START_LINE) {
							// Mirror of the case above for a car short of the line: it creeps
							// forward with throttle +5, and movement_radius is pinned to +0.08 or
							// decays.
							if (START_LINE-racers[a].wheel[1][0].transform.position.z<5) {
								if (racers[a].movement_radius>0.03f) {
									racers[a].movement_radius *= 0.93f;
								} else {
									racers[a].movement_radius = 0.08f;

								}
								
								racers[a].gas = true;
								racers[a].clutch = true;
								racers[a].clutch_amt=1.0f;
								racers[a].accel_amt=0.05f;
								racers[a].ThrottlePosition=5;
							} else {
								racers[a].gas = true;
								racers[a].clutch = true;
								racers[a].clutch_amt=1.0f;
								racers[a].accel_amt=0.25f;
								racers[a].ThrottlePosition=30;
							}
						}
						
						
						// The racer counts as at the line once its rear wheel is within
						// FOUL_RADIUS of START_LINE on either side.
						if (racers[a].wheel[1][0].transform.position.z>START_LINE-FOUL_RADIUS) {
							
							
							if (racers[a].wheel[1][0].transform.position.z<START_LINE+FOUL_RADIUS) {
								
								racers[a].releasePedals();
								racers[a].enablePedals(10);

								if (a == playerIndex) {
									racers[a].did_afo_start = false;
								}

								// In a net race, a message goes out only if the other racer is
								// already at the line. Otherwise, outside practice, the opponent
								// gets the player's tire temperature.
								if (net_race && racers[opD_net_race].dr_at_line) {
									playnet.send("STREAM<~>S<~>" + DateTime.Now.Millisecond+"<~>");
								} else if (!practice) {
									racers[opponentIndex2].tire_temp = racers[playerIndex].tire_temp;
								}

								// Setting dr_at_line ends staging for this racer. Zeroing
								// movement_radius and force stops the approach motion.
								racers[a].dr_at_line=true;
								if (a==0) {
									lane2_speed_bg_text.text="WAITING";
									lane2_speed_text.text="WAITING";
								} else {
									lane1_speed_bg_text.text="WAITING";
									lane1_speed_text.text="WAITING";
								}
								racers[a].movement_radius=0;
								racers[a].force=0;
							}
						}

						
					}

					
					
				}
				
				
			}

			//at start for both
			if (!net_race && !practice && racers[0].dr_at_line && racers[1].dr_at_line || (!net_race && practice && racers[playerIndex].dr_at_line) || (net_race && racers[playerIndex].dr_at_line && racers[opponentIndex2].dr_at_line)) {
				
				dr_both_at_start=true;
				tree_overlay.enabled=true;
				
			}
			
		} else {
			


			// Racer 0 fouls once its rear wheel passes START_LINE + 2·FOUL_RADIUS. The foulStart
			// flag makes this branch run only once.
			if (racers[0].wheel[1][0].transform.position.z>START_LINE+FOUL_RADIUS*2 && !racers[0].foulStart) {

				// The foul is handled here only when racer 0 is simulated locally: in practice or
				// net races only if racer 0 is the player, and always in a local race.
				if ((practice && playerIndex==0) || (net_race && playerIndex ==0) || (!net_race && !practice)) {
					racers[0].foulStart = true;
					SetReactionTime(0);
					if (!net_race) {
						show_result = true;
					}
					show_foul_start[1] = true;
						
					
					// If the opponent fouled, 0.1 is added to the opponent's stored reaction value
					// and saved to PlayerPrefs. If the player fouled, in a net race the time is
					// set to 200000 and the idle sound is queued.
					if (playerIndex==1) {
						plr_reaction[my_opponent]+=0.1f;
						PlayerPrefs.SetFloat("pRT["+my_opponent+"]",plr_reaction[my_opponent]);
					} else {
						if (net_race) {
							racers[playerIndex].time = 200000;
						}
						sound_do_idle[playerIndex]=true;
						sound_idle_hold[playerIndex]=0.1f;
					}
					
				
					
					// A foul also ends the start sequence: both racers are marked started,
					// drag_done is set, and racer 0's lane shows FOUL START.
					drag_started=true;
					show_result = true;
					racers[0].started=true;
					racers[1].started=true;
					
					drag_done=true;
					lane2_race_over_et.enabled=true;
					lane2_race_over_et.text="FOUL START";
					lane2_speed_text.text="FOUL START";
					lane2_speed_bg_text.text="FOUL START";
					rt_set[0]=true;
				}

			}
			
			
			
			// Same foul rule for racer 1, shown in the lane1 texts.
			if (racers[1].wheel[1][0].transform.position.z>START_LINE+FOUL_RADIUS*2 && !racers[1].foulStart) {
				if ((practice && playerIndex==1) || (net_race && playerIndex ==1) || (!practice && !net_race)) {
					racers[1].foulStart = true;
					SetReactionTime(1);
					show_foul_start[0] = true;
					if (!net_race) {
						show_result = true;
					}
					
					// Here the opponent's stored reaction value is multiplied by 1.1 rather than
					// increased by a fixed amount.
					if (playerIndex==0) {
						plr_reaction[my_opponent]*=1.1f;
						PlayerPrefs.SetFloat("pRT["+my_opponent+"]",plr_reaction[my_opponent]);
					} else {
						if (net_race) {
							racers[playerIndex].time = 200000;
						}
						sound_do_idle[playerIndex]=true;
						sound_idle_hold[playerIndex]=0.1f;
					}
					
					

					show_result = true;
					racers[0].started=true;
					racers[1].started=true;
					
					drag_done=true;
					lane1_race_over_et.enabled=true;
					lane1_race_over_et.text="FOUL START";
					lane1_speed_text.text="FOUL START";
					lane1_speed_bg_text.text="FOUL START";
					rt_set[1]=true;
					
					
				}
				
				
			}
			
			
			// The tree advances only while fewer than three lights have come on. A foul sets
			// tree_light_on to 4, which also stops it.
			if (tree_light_on<3) {
				drag_start_wait-=Time.deltaTime;
				
				if (drag_start_wait>0) {
					
				} else {
				
				
				
					christmas_tree_counter-=Time.deltaTime;
					
					// Each time christmas_tree_counter expires, the next light comes on and the
					// counter resets to 0.4 s (pro tree) or 0.5 s.
					if (christmas_tree_counter<0) {
						
						
						// The reaction timer starts negative on the first light. Example, normal
						// tree: it starts at -1.00, and light 3 comes two 0.5 s steps later, so
						// the timer reads about 0 at the start signal (pro tree: -0.80 and two 0.4
						// s steps).
						if (tree_light_on==0 && !start_reaction_timer) {
							start_reaction_timer=true;
							if (pro_tree) {
								reaction_timer=-0.80f;
							} else {
								reaction_timer=-1.00f;
							}
							
						}
					
					
							if (pro_tree) {
								christmas_tree_counter=0.4f;
							} else {
								christmas_tree_counter=0.5f;
							}


						christmas_tree_light++;
						tree_light_on = christmas_tree_light;

						
						// At light 2 the opponent's countdown is loaded from
						// plr_reaction[my_opponent], once.
						if (tree_light_on==2) { //checking for pre stage
						
							if (!start_opD_reaction_timer) {
								start_opD_reaction_timer = true;
								opd_reaction_time = plr_reaction[my_opponent];
							}
							print("reaction_timer at light 2"+reaction_timer);
						}					
					
					
						// Light 3 is the start: the race begins for both racers, and
						// tree_lights_out lets the tree be cleared later.
						if (tree_light_on==3) {
							
							opponent_drop_clutch = true;
							drag_started=true;
							
							racers[0].started=true;
							racers[1].started=true;
							tree_lights_out = true;

						}

						// The pro tree sets all three big bulbs to the 0.75 offset together at
						// light 2. After that, only the bulb at tree_light_on keeps 0.75 and the
						// first three go to 0.5.
						if (pro_tree) {
							if (tree_light_on == 2) {
								for (int i=0;i<3;i++) {
	
									tree_bulb_big_mr[0][0 ][i].material.SetTextureOffset ("_MainTex", new Vector2 (0.75f, tree_y_textureOffset[i]));
									tree_bulb_big_mr[0][1 ][i].material.SetTextureOffset ("_MainTex", new Vector2 (0.75f, tree_y_textureOffset[i]));
									tree_bulb_big_mr[1][0 ][i].material.SetTextureOffset ("_MainTex", new Vector2 (0.75f, tree_y_textureOffset[i]));
									tree_bulb_big_mr[1][1 ][i].material.SetTextureOffset ("_MainTex", new Vector2 (0.75f, tree_y_textureOffset[i]));

									tree_overlay_light[i].enabled=true;
								}
							} else if (tree_light_on>2) {
								
								for (int i=0;i<3;i++) {
									tree_bulb_big_mr[0][0 ][i].material.SetTextureOffset ("_MainTex", new Vector2 (0.5f, tree_y_textureOffset[i]));
									tree_bulb_big_mr[0][1 ][i].material.SetTextureOffset ("_MainTex", new Vector2 (0.5f, tree_y_textureOffset[i]));
									tree_bulb_big_mr[1][0 ][i].material.SetTextureOffset ("_MainTex", new Vector2 (0.5f, tree_y_textureOffset[i]));
									tree_bulb_big_mr[1][1 ][i].material.SetTextureOffset ("_MainTex", new Vector2 (0.5f, tree_y_textureOffset[i]));
									tree_overlay_light[i].enabled = false;
								}
		
								tree_bulb_big_mr[0][0 ][tree_light_on].material.SetTextureOffset ("_MainTex", new Vector2 (0.75f, tree_y_textureOffset[tree_light_on]));
								tree_bulb_big_mr[0][1 ][tree_light_on].material.SetTextureOffset ("_MainTex", new Vector2 (0.75f, tree_y_textureOffset[tree_light_on]));
								tree_bulb_big_mr[1][0 ][tree_light_on].material.SetTextureOffset ("_MainTex", new Vector2 (0.75f, tree_y_textureOffset[tree_light_on]));
								tree_bulb_big_mr[1][1 ][tree_light_on].material.SetTextureOffset ("_MainTex", new Vector2 (0.75f, tree_y_textureOffset[tree_light_on]));

								
								if (tree_light_on<4) {
									tree_overlay_light[tree_light_on].enabled=true;
								}
								
							}
						} else {
							
							// Normal tree: bulbs below the current light get the 0.5 offset and
							// the current one gets 0.75, so the light steps down one bulb at a
							// time.
							for (int i=0;i<tree_light_on;i++) {
								tree_bulb_big_mr[0][0 ][i].material.SetTextureOffset ("_MainTex", new Vector2 (0.5f, tree_y_textureOffset[i]));
								tree_bulb_big_mr[0][1 ][i].material.SetTextureOffset ("_MainTex", new Vector2 (0.5f, tree_y_textureOffset[i]));
								tree_bulb_big_mr[1][0 ][i].material.SetTextureOffset ("_MainTex", new Vector2 (0.5f, tree_y_textureOffset[i]));
								tree_bulb_big_mr[1][1 ][i].material.SetTextureOffset ("_MainTex", new Vector2 (0.5f, tree_y_textureOffset[i]));
								tree_overlay_light[i].enabled = false;
							}
		
							tree_bulb_big_mr[0][0 ][tree_light_on].material.SetTextureOffset ("_MainTex", new Vector2 (0.75f, tree_y_textureOffset[tree_light_on]));
							tree_bulb_big_mr[0][1 ][tree_light_on].material.SetTextureOffset ("_MainTex", new Vector2 (0.75f, tree_y_textureOffset[tree_light_on]));
							tree_bulb_big_mr[1][0 ][tree_light_on].material.SetTextureOffset ("_MainTex", new Vector2 (0.75f, tree_y_textureOffset[tree_light_on]));
							tree_bulb_big_mr[1][1 ][tree_light_on].material.SetTextureOffset ("_MainTex", new Vector2 (0.75f, tree_y_textureOffset[tree_light_on]));
							
							if (tree_light_on<4) {
								tree_overlay_light[tree_light_on].enabled=true;
							}

						}
						
						// Only the tree_light entry matching tree_light_on stays enabled, among
						// the five of lane group [0][0].
						for (int i=0;i<5;i++) {
							if (i==tree_light_on) {
								tree_light[0][0][i].enabled = true;
							} else {
								tree_light[0][0][i].enabled = false;
							}
						}
						
					}
					
					
					
					
					
					
					
				} //end if drag_start_wait<0
				
				
				// Off-line opponent launch: the countdown drops by frame time. On first crossing
				// below zero it sets opponent_drop_clutch and parks the value at -1000001, outside
				// the (-100000, 0) window, so it fires once.
				if (!net_race && start_opD_reaction_timer) {
					opd_reaction_time-=Time.deltaTime;
				
					if (opd_reaction_time<0 && opd_reaction_time>-100000) {
						print ("Opponent drop clutch");
						opponent_drop_clutch = true;
						opd_reaction_time = -1000001;
					}
				}
				
				
				
				
				
				
			}
			


			//do foul start completely
			if ((!practice && !racers[playerIndex].foulStart && !racers[opponentIndex2].foulStart) || (practice && !racers[playerIndex].foulStart)) {


			} else {
				// Foul handling: bulb 4 and a red overlay are set on the lane of opponentIndex2 if
				// the player fouled, otherwise on the player's lane.
				if (racers[playerIndex].foulStart) {


					tree_light_on=4;
					tree_bulb_big_mr[racers[opponentIndex2].lane][0][tree_light_on].material.SetTextureOffset ("_MainTex", new Vector2 (0.75f, tree_y_textureOffset[tree_light_on]));
					tree_bulb_big_mr[racers[opponentIndex2].lane][1][tree_light_on].material.SetTextureOffset ("_MainTex", new Vector2 (0.75f, tree_y_textureOffset[tree_light_on]));
					
					tree_overlay_red[racers[opponentIndex2].lane].enabled=true;
				} else {
					

					tree_light_on=4;
					tree_bulb_big_mr[racers[playerIndex].lane][0][tree_light_on].material.SetTextureOffset("_MainTex", new Vector2(0.75f,tree_y_textureOffset[tree_light_on]));
					tree_bulb_big_mr[racers[playerIndex].lane][1][tree_light_on].material.SetTextureOffset ("_MainTex", new Vector2 (0.75f, tree_y_textureOffset[tree_light_on]));
					tree_overlay_red[racers[playerIndex].lane].enabled=true;
				}

				

				
				// Every foul ends the start: both racers' pedals are released and disabled, and
				// their spin is cleared.
				drag_done=true;
				
				racers[0].releasePedals();
				racers[0].disablePedals(11);
				
				racers[1].releasePedals();
				racers[1].disablePedals(11);

				racers[0].spin_angle=0;
				racers[1].spin_angle=0;
				accel_text.color = Color.white;
				clutch_text.color = Color.white;
			}

		}



		//Check if racer passwd foul start line
		
		if (dr_both_at_start) {
			// A racer that did not foul gets its reaction time once its rear wheel clears
			// START_LINE + FOUL_RADIUS + WHEEL_WIDTH. rt_set keeps this to once per racer.
			for (int i=0;i<2;i++) {
				
				if (!rt_set[i]) {
					if (racers[i].wheel[1][0].transform.position.z> START_LINE+FOUL_RADIUS+WHEEL_WIDTH && !racers[i].foulStart) {
						rt_set[i] = true;
						print ("go to set reaction time for not foul start");
						SetReactionTime(i);
					} 
				}

			}

			
			
			
		}
		
		
		// Live reaction readout, formatted as seconds plus a three-digit millisecond part.
		// Example: 0.047 gives rt_sec 0 and rt_sub 47, shown as 0.047.
		if (start_reaction_timer) {
			reaction_timer+=Time.deltaTime;
			
			rt_sec = (int) reaction_timer;
			rt_sub = (int)((reaction_timer-rt_sec)*1000);
			
			
			
			if (rt_sub<10) {
				substring = "00"+(int)rt_sub;
			} else if (rt_sub<100) {
				substring = "0"+(int)rt_sub;
			} else {
				substring = (int)rt_sub+string.Empty;
			}
			
			// A lane keeps ticking until its reaction time is set or its racer fouls. The timer
			// stops once both lanes are set.
			if (!rt_set[0] && !racers[0].foulStart) {
				lane2_rt_bg_text.text=rt_sec+"."+substring;
				lane2_rt_text.text=rt_sec+"."+substring;
			} 

			if (!rt_set[1] && !racers[1].foulStart) {
				lane1_rt_bg_text.text=rt_sec+"."+substring;
				lane1_rt_text.text=rt_sec+"."+substring;
			} 
			
			if (rt_set[0] && rt_set[1]) {
				start_reaction_timer=false;
			}		
		}
		
		
		
		// Elapsed time is not advanced while a result is shown.
		if (show_result) {
			
		}else if (drag_started) {
			
			// Each racer's time runs only after its reaction time is set and until it crosses the
			// finish.
			if (!racers[playerIndex].crossed_finish && rt_set[playerIndex]) {
				racers[playerIndex].time+=Time.deltaTime;
			}


			if (!racers[opponentIndex2].crossed_finish && rt_set[opponentIndex2]) {
				racers[opponentIndex2].time+=Time.deltaTime;
			}

			// Both lanes' running ET texts are formatted from racers[0].time. A crashed racer
			// shows DNF instead.
			sec = (int) racers[0].time;
			sub = (int)((racers[0].time-sec)*1000);
			
			
			
			if (sub<10) {
				substring = "00"+(int)sub;
			} else if (sub<100) {
				substring = "0"+(int)sub;
			} else {
				substring = (int)sub+string.Empty;
			}
			
			if (!racers[0].crossed_finish && !racers[0].crashed && !racers[0].foulStart)  {
				lane2_et_text.text=sec+"."+substring;
				lane2_et_bg_text.text=sec+"."+substring;
				
			} else if (racers[0].crashed){
				lane2_et_text.text="DNF";
				lane2_et_bg_text.text="DNF";
			}
			
			if (!racers[1].crossed_finish && !racers[1].crashed && !racers[1].foulStart) {
				lane1_et_text.text=sec+"."+substring;
				lane1_et_bg_text.text=sec+"."+substring;
			} else if (racers[1].crashed) {
				lane1_et_text.text="DNF";
				lane1_et_bg_text.text="DNF";
				
			}
			
		}
		
		// Once the player is more than 10 units past the line, every overlay and tree light is
		// hidden, once, after the start signal.
		if (racers[playerIndex].pos.z>START_LINE+10) {
			
			if (tree_lights_out) {
				tree_lights_out = false;
				tree_overlay.enabled=false;
				
				
				for (int i=0;i<5;i++) {
					if (i<4) {
						tree_overlay_light[i].enabled=false;
					}

					tree_light[0][0][i].enabled=false;
					tree_light[1][0][i].enabled=false;
					
					tree_light[0][1][i].enabled=false;
					tree_light[1][1][i].enabled=false;
				}
				

				
				
			}

			
		} else {
			
			// Before that, each racer still near the line (pos.z under START_LINE + 5) drives its
			// two small staging bulbs.
			for (int i=0;i<2;i++) {
				if (racers[i].pos.z<START_LINE+5) {
					// The first small bulb gets the 0.75 offset while the rear wheel is within
					// WHEEL_WIDTH of START_LINE - FOUL_RADIUS, or while the racer is at the line.
					// The && pair binds before ||.
					if (racers[i].wheel[1][0].transform.position.z>START_LINE-FOUL_RADIUS-WHEEL_WIDTH &&
					    racers[i].wheel[1][0].transform.position.z<START_LINE-FOUL_RADIUS+WHEEL_WIDTH || racers[i].dr_at_line) {

						tree_bulb_small_mr[i][0][0].material.SetTextureOffset ("_MainTex", new Vector2 (0.75f, 00));
						tree_bulb_small_mr[i][1][0].material.SetTextureOffset ("_MainTex", new Vector2 (0.75f, 00));
					} else {
						tree_bulb_small_mr[i][0][0].material.SetTextureOffset ("_MainTex", new Vector2 (0.5f, 00));
						tree_bulb_small_mr[i][1][0].material.SetTextureOffset ("_MainTex", new Vector2 (0.5f, 00));
					}

					// The second small bulb uses the window around START_LINE + FOUL_RADIUS in the
					// same way.
					if (racers[i].wheel[1][0].transform.position.z>START_LINE+FOUL_RADIUS-WHEEL_WIDTH &&
					    racers[i].wheel[1][0].transform.position.z<START_LINE+FOUL_RADIUS+WHEEL_WIDTH || racers[i].dr_at_line) {
						tree_bulb_small_mr[i][0][1].material.SetTextureOffset ("_MainTex", new Vector2 (0.75f, 00));
						tree_bulb_small_mr[i][1][1].material.SetTextureOffset ("_MainTex", new Vector2 (0.75f, 00));
					} else {
						tree_bulb_small_mr[i][0][1].material.SetTextureOffset ("_MainTex", new Vector2 (0.5f, 00));
						tree_bulb_small_mr[i][1][1].material.SetTextureOffset ("_MainTex", new Vector2 (0.5f, 00));
					}
				}
			}
			
		}
	}
	
	

	

	
	




	/// <summary>
	/// Writes racer d's reaction time into its lane (d 0 → lane2, d 1 → lane1) and sets rt_set[d],
	/// which stops the live readout for that lane.
	/// </summary>
	void SetReactionTime(int d) {

		print ("setreactiontime rt for "+d+" - "+reaction_timer);
		rt_set[d]=true;

		// A positive time also adds a rating in the speed text. Below 0.5 clears it, below 0.6
		// shows RT WOW!, below 0.75 GREAT RT, below 1 GOOD RT, and 1 or more leaves the text as it
		// was.
		if (reaction_timer>0) {
			rt_sec = (int) reaction_timer;
			rt_sub = (int)((reaction_timer-rt_sec)*1000);
			
			
			
			if (rt_sub<10) {
				substring = "00"+(int)rt_sub;
			} else if (rt_sub<100) {
				substring = "0"+(int)rt_sub;
			} else {
				substring = (int)rt_sub+string.Empty;
			}
			
			if (d==0) {
				lane2_rt_bg_text.text="RT:"+rt_sec+"."+substring;
				lane2_rt_text.text="RT:"+rt_sec+"."+substring;
				
				if (reaction_timer<0.5f) {
					lane2_speed_bg_text.text=string.Empty;
					lane2_speed_text.text=string.Empty;
				} else if (reaction_timer< 0.6f) {
					lane2_speed_bg_text.text="RT WOW!";
					lane2_speed_text.text="RT WOW!";
				} else if (reaction_timer< 0.75f) {
					lane2_speed_bg_text.text="GREAT RT";
					lane2_speed_text.text="GREAT RT";
				} else if (reaction_timer<1f) {
					lane2_speed_bg_text.text="GOOD RT";
					lane2_speed_text.text="GOOD RT";
				}
				
				
			} else {
				lane1_rt_bg_text.text="RT:"+rt_sec+"."+substring;
				lane1_rt_text.text="RT:"+rt_sec+"."+substring;
				if (reaction_timer<0.5f) {
					lane1_speed_bg_text.text=string.Empty;
					lane1_speed_text.text=string.Empty;
				} else if (reaction_timer< 0.6f) {
					lane1_speed_bg_text.text="RT WOW!";
					lane1_speed_text.text="RT WOW!";
				} else if (reaction_timer< 0.75f) {
					lane1_speed_bg_text.text="GREAT RT";
					lane1_speed_text.text="GREAT RT";
				} else if (reaction_timer<1f) {
					lane1_speed_bg_text.text="GOOD RT";
					lane1_speed_text.text="GOOD RT";
				}
			}
			
			
			
		} else {
			
			
			// A zero or negative time is shown with a minus sign. The int cast happens before the
			// negation. Example: -1.2 gives rt_sec 1 and rt_sub 200, shown as RT:-1.200; -0.35
			// gives RT:-0.350.
			rt_sec = (int) reaction_timer*-1;
			rt_sub = (int)((reaction_timer*-1-rt_sec)*1000);
			
			
			
			if (rt_sub<10) {
				substring = "00"+(int)rt_sub;
			} else if (rt_sub<100) {
				substring = "0"+(int)rt_sub;
			} else {
				substring = (int)rt_sub+string.Empty;
			}
			
			if (d==0) {
				lane2_rt_bg_text.text="RT:-"+rt_sec+"."+substring;
				lane2_rt_text.text="RT:-"+rt_sec+"."+substring;;	
			} else {
				lane1_rt_bg_text.text="RT:-"+rt_sec+"."+substring;
				lane1_rt_text.text="RT:-"+rt_sec+"."+substring;	
			}
			
			
		}
		
		
		
	}
	



	
}
