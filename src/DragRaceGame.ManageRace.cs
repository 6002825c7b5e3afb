/*
 * Runs one step of a two-lane drag race start, using Time.deltaTime for every timer, so it expects
 * to be called once per frame. The race moves through three phases chosen by the flags
 * dr_both_at_start and drag_started: staging each car through burnout and onto the line, counting
 * down the start tree while watching for foul starts, then recording each lane's reaction time.
 * After the phase work it updates the running reaction-time and elapsed-time readouts and the tree
 * bulbs, which share state such as tree_light_on, rt_set and the lane text fields. Racer 0 writes
 * to the lane2 texts and racer 1 to the lane1 texts.
 */
using System;
using UnityEngine;
using Purch = UnityEngine.Purchasing;
using UnityEngine.UI;

public partial class DragRaceGame : MonoBehaviour, Purch.IStoreListener {

	 private void manageRace() {
		// Staging phase: each racer goes burnout (started by the clutch), then moving to the line,
		// then dr_at_line; the phase ends once the cars the mode needs are all at the line.
		if (!dr_both_at_start) {
			for (int i=0; i<2; i++) {
					
				// In a network race only the local player's racer is staged here, so the
				// opponent's flags must arrive from elsewhere.
				if (!net_race || i==playerIndex) {

					// opD_net_race is set to the other racer's index, so it can be checked against
					// this racer's dr_at_line below.
					if (i == 0) {
						opD_net_race = 1;
					} else {
						opD_net_race = 0;
					}

					if (!racers [i].burnout_started) {
						if (racers [i].clutch) {
							racers [i].burnout_started = true;
						}
					} else if (!racers [i].burnout_done || !racers [i].moving_to_line) {
						
						// The burnout clock runs for every racer except the local player when that
						// car is a jet.
						if (i!=playerIndex || !racers[playerIndex].jet) {
							racers [i].burnout_time -= Time.deltaTime;
						}

						// wheel[1][0] having reached or passed START_LINE during burnout ends the
						// burnout at once and sends the car back toward the line.
						if (racers [i].wheel [1] [0].transform.position.z >= START_LINE) {

							if (!racers[i].burnout_done) {
								// Only the local player's car gets the one-time stop sound and afo
								// timer reset, guarded by burn_out_touched_up so it happens once.
								if (i == playerIndex && !racers [i].burn_out_touched_up) {
									racers [i].burn_out_touched_up = true;
									if (racers [i].clutch) {
										racers [i].purpose = racers [i].play;
										racers [i].toPlay = racers [i].SOUND_AFOSTOP;
										racers [i].playSound ();
									}
									racers [i].afo_timer = 0;
									racers [i].afo_wait = 0.5f;
								} 
								racers [i].burnout_done = true;
								racers [i].spin_amt = 0;
								racers [i].disablePedals (13);
								racers [i].releasePedals ();
							}

							// A jet drops its movement radius and reverses toward the line
							// straight away, without waiting to stop first.
							if (racers [i].jet) {
								racers [i].movement_radius = 0;
								if (racers [i].wheel [1] [0].transform.position.z > START_LINE) {
									racers [i].moving_to_line = true;
									racers [i].gas = true;
									racers [i].clutch = true;
									racers [i].clutch_amt = 1;
									racers [i].accel_amt = 0.25f;
									racers [i].ThrottlePosition = -30;
								}
							} else if (racers [i].Velocity.z < 0.001f) {
								racers [i].moving_to_line = true;
								if (i == 0) {
									lane2_speed_bg_text.text = "STAGING";
									lane2_speed_text.text = "STAGING";
								} else {
									lane1_speed_bg_text.text = "STAGING";
									lane1_speed_text.text = "STAGING";
								}
								// The throttle sign picks the direction: -30 when the wheel is
								// past the line, +30 when short of it. A wheel sitting exactly on
								// START_LINE gets neither.
								if (racers [i].wheel [1] [0].transform.position.z > START_LINE) {
									racers [i].gas = true;
									racers [i].clutch = true;
									racers [i].clutch_amt = 1;
									racers [i].accel_amt = 0.25f;
									racers [i].ThrottlePosition = -30;
								} else if (racers [i].wheel [1] [0].transform.position.z < START_LINE) {
									racers [i].gas = true;
									racers [i].clutch = true;
									racers [i].clutch_amt = 1;
									racers [i].accel_amt = 0.25f;
									racers [i].ThrottlePosition = 30;
								}
							} else {
								racers [i].clutch_amt = 0;
								racers [i].accel_amt = 0;
								racers [i].Velocity.z *= 0.95f;
								racers [i].movement_radius *= 0.95f;
							}
						} else if (!racers [i].clutch && racers [i].burnout_time < 0) {

							if (!racers[i].burnout_done) {
								if (i == playerIndex && !racers [i].burn_out_touched_up) {
									racers [i].burn_out_touched_up = true;
									if (racers [i].clutch) {
										racers [i].purpose = racers [i].play;
										racers [i].toPlay = racers [i].SOUND_AFOSTOP;
										racers [i].playSound ();
									}	
									racers [i].afo_timer = 0;
									racers [i].afo_wait = 0.5f;
								} 
								racers [i].burnout_done = true;
								racers [i].spin_amt = 0;
								racers [i].releasePedals ();
								racers [i].disablePedals (10);
							}
									
							// As above, the car must be stopped before staging;
							// moving_to_line_in_front records whether it began past the line.
							// While still moving, its movement radius decays by 8% per frame.
							if (racers [i].Velocity.z < 0.001f) {
								racers [i].moving_to_line = true;
								if (racers [i].wheel [1] [0].transform.position.z > START_LINE) {
									racers [i].gas = true;
									racers [i].clutch = true;
									racers [i].clutch_amt = 1;
									racers [i].accel_amt = 0.25f;
									racers [i].ThrottlePosition = -30;
									racers [i].moving_to_line_in_front = true;
								} else if (racers [i].wheel [1] [0].transform.position.z < START_LINE) {
									racers [i].gas = true;
									racers [i].clutch = true;
									racers [i].clutch_amt = 1;
									racers [i].accel_amt = 0.25f;
									racers [i].ThrottlePosition = 30;
									racers [i].moving_to_line_in_front = false;
								}
							} else {
								racers [i].movement_radius *= 0.92f;
							}
						}
					} else if (!racers [i].dr_at_line) {
						if (racers [i].wheel [1] [0].transform.position.z > START_LINE) {
							// Example: wheel at START_LINE+3 is within 5, so accel drops to 0.05
							// and throttle to -5, while movement_radius is pulled toward -0.03
							// (shrunk by 2% while beyond it, otherwise pinned there).
							if (racers [i].wheel [1] [0].transform.position.z - START_LINE < 5) {
							
								if (racers [i].movement_radius < -0.03f) {
									racers [i].movement_radius *= 0.98f;
								} else {
									racers [i].movement_radius = -0.03f;
								}
								racers [i].gas = true;
								racers [i].clutch = true;
								racers [i].clutch_amt = 1;
								racers [i].accel_amt = 0.05f;
								racers [i].ThrottlePosition = -5;
							} else {
								// Far past the line the car backs up at full staging power; unlike
								// the far-behind case, movement_radius is left alone.
								racers [i].gas = true;
								racers [i].clutch = true;
								racers [i].clutch_amt = 1;
								racers [i].accel_amt = 0.25f;
								racers [i].ThrottlePosition = -30;
							}
						} else if (racers [i].wheel [1] [0].transform.position.z < START_LINE) {
							if (START_LINE - racers [i].wheel [1] [0].transform.position.z < 5) {
							
								if (racers [i].movement_radius > 0.03f) {
									racers [i].movement_radius *= 0.98f;
								} else {
									racers [i].movement_radius = 0.03f;
								}
								racers [i].gas = true;
								racers [i].clutch = true;
								racers [i].clutch_amt = 1;
								racers [i].accel_amt = 0.05f;
								racers [i].ThrottlePosition = 5;
							} else {
								if (racers [i].movement_radius > 0.03f) {
									racers [i].movement_radius *= 0.98f;
								} else {
									racers [i].movement_radius = 0.03f;
								}
								racers [i].gas = true;
								racers [i].clutch = true;
								racers [i].clutch_amt = 1;
								racers [i].accel_amt = 0.25f;
								racers [i].ThrottlePosition = 30;
							}
						}

						// Within FOUL_RADIUS on either side of START_LINE the car counts as
						// staged: pedals are re-enabled with code 10 and all motion terms are
						// zeroed.
						if (racers [i].wheel [1] [0].transform.position.z > START_LINE - FOUL_RADIUS) {

							if (racers [i].wheel [1] [0].transform.position.z < START_LINE + FOUL_RADIUS) {
								racers [i].releasePedals ();
								racers [i].enablePedals (10);
								if (i == playerIndex) {
									racers [i].did_afo_start = false;
								}
								// In a network race a stream message carrying the current
								// millisecond is sent only when the other racer is already at the
								// line; offline, outside practice, the opponent takes the player's
								// tire temperature.
								if (net_race && racers [opD_net_race].dr_at_line) {
									playnet.send("STREAM<~>S<~>"+DateTime.Now.Millisecond+"<~>");
								} else if (!practice && !net_race) {
									racers [opponentIndex2].tire_temp = racers [playerIndex].tire_temp;
								}
								racers [i].dr_at_line = true;
								if (i == 0) {
									lane2_speed_bg_text.text = "WAITING";
									lane2_speed_text.text = "WAITING";
								} else {
									lane1_speed_bg_text.text = "WAITING";
									lane1_speed_text.text = "WAITING";
								}
								racers [i].movement_radius = 0;
								racers [i].spin_amt = 0;
								racers [i].force = 0;
							}
						}
							

					}

				}
			}
			// && binds tighter than ||, so this reads as three cases: offline race needs both cars
			// at the line, practice only the player, network race the player and opponentIndex2.
			if (!net_race && !practice && racers [0].dr_at_line && racers [1].dr_at_line || 
				!net_race && practice && racers[playerIndex].dr_at_line || 
				net_race && racers [playerIndex].dr_at_line && racers [opponentIndex2].dr_at_line) {
				dr_both_at_start = true;
				tree_overlay.enabled = true;
			}
		} else if (!drag_started) {
			// Foul checks run only while the player's ReactionTime is under 0.4 on a pro tree or
			// 0.5 otherwise.
			if (pro_tree && racers[playerIndex].ReactionTime<0.4 || !pro_tree && racers[playerIndex].ReactionTime < 0.5) {
				
				// A car counts as fouling once wheel[1][0] is more than twice FOUL_RADIUS past
				// START_LINE; which cars are judged depends on the mode, so in practice or online
				// only the local player's.
				if (racers[0].wheel[1][0].transform.position.z>START_LINE+FOUL_RADIUS*2) {
					if (practice && playerIndex == 0
						|| (net_race && playerIndex == 0)
						|| (!net_race && !practice)
					) {
						racers [0].foulStart = true;

						if (!net_race) {
							show_result = true;
						}
						show_foul_start [1] = true;

						if (playerIndex == 1) {
							// When racer 0 fouls and the player drives racer 1, the AI opponent's
							// stored reaction time grows by 0.1 and is saved under "pRT[" +
							// my_opponent + "]".
							plr_reaction [my_opponent] += 0.1f;
							PlayerPrefs.SetFloat ("pRT[" + my_opponent + "]", plr_reaction [my_opponent]);
						} else {
							// For the player's own foul in a network race, the time is set to
							// 200000; the engine is then set to idle via sound_do_idle and
							// sound_idle_hold.
							if (net_race) {
								racers [playerIndex].time = 200000;
							}
							sound_do_idle [playerIndex] = true;
							sound_idle_hold [playerIndex] = 0.1f;
						}
						// A foul ends the race at once: both cars marked started, drag_done set,
						// and the fouling lane's text shows "FOUL START" while the times are
						// blanked.
						drag_started = true;
						show_result = true;
						racers [0].started = true;
						racers [1].started = true;
						drag_done = true;
						lane1_race_over_et.text = string.Empty;
						lane1_race_over_rt.text = string.Empty;
						lane2_et_text.text = string.Empty;
						lane2_et_bg_text.text = string.Empty;
						lane2_rt_text.text = string.Empty;
						lane2_rt_bg_text.text = string.Empty;
						lane2_race_over_et.enabled = true;
						lane2_race_over_et.text = "FOUL START";
						lane2_speed_text.text = "FOUL START";
						lane2_speed_bg_text.text = "FOUL START";
						rt_set [0] = true;
					}
				}
				if (racers[1].wheel[1][0].transform.position.z>START_LINE+FOUL_RADIUS*2) {			
					if ( practice && playerIndex == 1
						|| (net_race && playerIndex == 1)
						|| (!practice && !net_race)
					) {
						racers [1].foulStart = true;
						show_foul_start [0] = true;
					
						if (!net_race) {
							show_result = true;
						}
						if (playerIndex == 0) {
							// When racer 1 fouls and the player drives racer 0, the opponent's
							// reaction time is scaled by 1.1 instead, e.g. 0.5 becomes 0.55, then
							// saved.
							plr_reaction [my_opponent] *= 1.1f;
							PlayerPrefs.SetFloat ("pRT[" + my_opponent + "]", plr_reaction [my_opponent]);
						} else {
							if (net_race) {
								racers [playerIndex].time = 200000;
							}
							sound_do_idle [playerIndex] = true;
							sound_idle_hold [playerIndex] = 0.1f;
						}
						drag_started = true;
						show_result = true;
						racers [0].started = true;
						racers [1].started = true;
						drag_done = true;
						lane1_et_text.text = string.Empty;
						lane1_et_bg_text.text = string.Empty;
						lane1_rt_text.text = string.Empty;
						lane1_rt_bg_text.text = string.Empty;
						lane1_race_over_et.enabled = true;
						lane1_race_over_et.text = "FOUL START";
						lane1_speed_text.text = "FOUL START";
						lane1_speed_bg_text.text = "FOUL START";
						lane2_race_over_et.text = string.Empty;
						lane2_race_over_rt.text = string.Empty;
						rt_set [1] = true;
					}
				}
			}

			// The countdown runs only while no relevant car has fouled; in the same frame a foul
			// is flagged, the else branch below lights the red bulb, since drag_started then moves
			// later frames to the reaction-time phase.
			if ( practice && !racers[playerIndex].foulStart
				|| (!practice && !racers [playerIndex].foulStart && !racers [opponentIndex2].foulStart)
			) {

				// drag_start_wait is a one-off delay before the first light; after it the tree
				// steps every 0.4 s (pro) or 0.5 s, and all bulb updates below happen only on
				// those steps.
				drag_start_wait -= Time.deltaTime;
				if (drag_start_wait > 0) {
				}
				else {
					christmas_tree_counter -= Time.deltaTime;
					if (christmas_tree_counter < 0) {
						if (pro_tree) {
							christmas_tree_counter = 0.4f;
						} else {
							christmas_tree_counter = 0.5f;
						}

						christmas_tree_light++;

							tree_light_on = christmas_tree_light;

					// At light 1 the AI opponent's reaction countdown starts from
					// plr_reaction[my_opponent].
					if (tree_light_on == 1 && !start_opD_reaction_timer) {
						start_opD_reaction_timer = true;
						opd_reaction_time = plr_reaction[my_opponent];
					}
					// Light 3 is the start signal: it starts the player's reaction timer, releases
					// the opponent, marks both cars started and resets the race clock.
					if (tree_light_on == 3) {

						if (!start_reaction_timer) {
							start_reaction_timer = true;
							reaction_timer = 0;
						}
						opponent_drop_clutch = true;
						drag_started = true;
						racers [0].started = true;
						racers [1].started = true;
						tree_lights_out = true;
						time = 0;
					}

					// Pro tree: at light 2 the first three big bulbs switch to the lit texture
					// offset (x 0.75) together; from light 3 they go back to 0.5 and only bulb
					// tree_light_on is lit.
					if (pro_tree) {
						if (tree_light_on == 2) {
							for (int i=0;i<3;i++) {
								tree_bulb_big_mr [0][0][i].material.SetTextureOffset ("_MainTex", new Vector2 (0.75f, tree_y_textureOffset [i]));
								tree_bulb_big_mr [0][1][i].material.SetTextureOffset ("_MainTex", new Vector2 (0.75f, tree_y_textureOffset [i]));

								tree_bulb_big_mr [1][0][i].material.SetTextureOffset ("_MainTex", new Vector2 (0.75f, tree_y_textureOffset [i]));
								tree_bulb_big_mr [1][1][i].material.SetTextureOffset ("_MainTex", new Vector2 (0.75f, tree_y_textureOffset [i]));

								tree_overlay_light [i].enabled = true;
							}
						}
						else if (tree_light_on > 2) {
							for (int i=0;i<3;i++) {
								tree_bulb_big_mr [0][0][i].material.SetTextureOffset ("_MainTex", new Vector2(0.5f, tree_y_textureOffset[i]));
								tree_bulb_big_mr [0][1][i].material.SetTextureOffset ("_MainTex", new Vector2(0.5f, tree_y_textureOffset[i]));

								tree_bulb_big_mr [1][0][i].material.SetTextureOffset ("_MainTex", new Vector2(0.5f, tree_y_textureOffset[i]));
								tree_bulb_big_mr [1][1][i].material.SetTextureOffset ("_MainTex", new Vector2(0.5f, tree_y_textureOffset[i]));

								tree_overlay_light [i].enabled = false;
							}

							tree_bulb_big_mr [0][0][tree_light_on].material.SetTextureOffset ("_MainTex", new Vector2(0.75f, tree_y_textureOffset [tree_light_on]));
							tree_bulb_big_mr [0][1][tree_light_on].material.SetTextureOffset ("_MainTex", new Vector2(0.75f, tree_y_textureOffset [tree_light_on]));

							tree_bulb_big_mr [1][0][tree_light_on].material.SetTextureOffset ("_MainTex", new Vector2(0.75f, tree_y_textureOffset [tree_light_on]));
							tree_bulb_big_mr [1][1][tree_light_on].material.SetTextureOffset ("_MainTex", new Vector2(0.75f, tree_y_textureOffset [tree_light_on]));

							tree_overlay_light [tree_light_on].enabled = true;
						}
					} else {
						// Standard tree: bulbs before tree_light_on revert to the unlit offset (x
						// 0.5) and only the current one is lit, so the light steps down the tree.
						for (int i=0;i<tree_light_on;i++) {
							tree_bulb_big_mr [0][0][i].material.SetTextureOffset ("_MainTex", new Vector2(0.5f, tree_y_textureOffset[i]));
							tree_bulb_big_mr [0][1][i].material.SetTextureOffset ("_MainTex", new Vector2(0.5f, tree_y_textureOffset[i]));

							tree_bulb_big_mr [1][0][i].material.SetTextureOffset ("_MainTex", new Vector2(0.5f, tree_y_textureOffset[i]));
							tree_bulb_big_mr [1][1][i].material.SetTextureOffset ("_MainTex", new Vector2(0.5f, tree_y_textureOffset[i]));

							tree_overlay_light [i].enabled = false;
						}

						tree_bulb_big_mr [0][0][tree_light_on].material.SetTextureOffset ("_MainTex", new Vector2(0.75f, tree_y_textureOffset [tree_light_on]));
						tree_bulb_big_mr [0][1][tree_light_on].material.SetTextureOffset ("_MainTex", new Vector2(0.75f, tree_y_textureOffset [tree_light_on]));

						tree_bulb_big_mr [1][0][tree_light_on].material.SetTextureOffset ("_MainTex", new Vector2(0.75f, tree_y_textureOffset [tree_light_on]));
						tree_bulb_big_mr [1][1][tree_light_on].material.SetTextureOffset ("_MainTex", new Vector2(0.75f, tree_y_textureOffset [tree_light_on]));

						tree_overlay_light [tree_light_on].enabled = true;
					}

					// Only the tree_light[0][0] set is toggled here, leaving just the entry
					// matching tree_light_on enabled.
					for (int j=0;j<5;j++) {
						if (j == tree_light_on) {
							tree_light [0][0][j].enabled = true;
						} else {
							tree_light [0][0][j].enabled = false;
						}
					}
				}
				}
					// Offline only. The opponent clutch drop fires once when its countdown passes
					// zero; the -1000001 sentinel falls outside the > -100000 check so it cannot
					// fire again. Because this branch stops running once drag_started is set at
					// light 3, it can only fire between lights 1 and 3.
					if (!net_race && start_opD_reaction_timer) {
						opd_reaction_time -= Time.deltaTime;
						if (opd_reaction_time < 0 && opd_reaction_time > -100000) {
							print ("Opponent drop clutch");
							opponent_drop_clutch = true;
							opd_reaction_time = -1000001;
						}
					}
			} else {
				// Foul display: bulb index 4 is lit and the red overlay shown on one lane, chosen
				// from whether the player fouled; then both cars lose pedals (code 11) and spin.
				if (racers [playerIndex].foulStart) {
					tree_light_on = 4;
					tree_bulb_big_mr [racers [opponentIndex2].lane][0][tree_light_on].material.SetTextureOffset ("_MainTex", new Vector2 (0.75f, tree_y_textureOffset [tree_light_on]));
					tree_bulb_big_mr [racers [opponentIndex2].lane][1][tree_light_on].material.SetTextureOffset ("_MainTex", new Vector2 (0.75f, tree_y_textureOffset [tree_light_on]));

					tree_overlay_red [racers [opponentIndex2].lane].enabled = true;
				} else {
					tree_light_on = 4;
					tree_bulb_big_mr [racers [playerIndex].lane][0][tree_light_on].material.SetTextureOffset ("_MainTex", new Vector2 (0.75f, tree_y_textureOffset [tree_light_on]));
					tree_bulb_big_mr [racers [playerIndex].lane][1][tree_light_on].material.SetTextureOffset ("_MainTex", new Vector2 (0.75f, tree_y_textureOffset [tree_light_on]));

					tree_overlay_red [racers [playerIndex].lane].enabled = true;
				}
				drag_done = true;
				racers[0].releasePedals();
				racers[0].disablePedals(11);
				racers[1].releasePedals();
				racers[1].disablePedals(11);
				racers[0].spin_angle = 0;
				racers[1].spin_angle = 0;
			}

			
		} else {
			for (int i=0;i<2;i++) {
				// Reaction time is taken once per lane, when wheel[1][0] clears
				// START_LINE+FOUL_RADIUS+WHEEL_WIDTH; fouled lanes are skipped, and rt_set guards
				// against repeats.
				if (racers[i].wheel[1][0].transform.position.z>START_LINE+FOUL_RADIUS+WHEEL_WIDTH && !racers[i].foulStart && !rt_set[i]) {
					rt_set[i] = true;
					rt_sec = (int)reaction_timer;
					rt_sub = (int)((reaction_timer-rt_sec)*1000.0f);

					// Milliseconds are zero-padded to three digits, e.g. reaction_timer 1.047
					// gives rt_sec 1, rt_sub 47, and text "RT:1.047".
					if (rt_sub<10) {
						substring = "00"+(int)rt_sub+"";
					} else if (rt_sub <100) {
						substring = "0"+(int)rt_sub+"";
					} else {
						substring = ((int)rt_sub)+string.Empty;
					}


					if (i == 0) {
						lane2_rt_bg_text.text = "RT:"+rt_sec+"."+substring;
						lane2_rt_text.text = "RT:"+rt_sec+"."+substring;
						// Rating bands: under 0.5 clears the speed text, under 0.6 "RT WOW!",
						// under 0.75 "GREAT RT", under 1.0 "GOOD RT"; 1.0 or more leaves the text
						// as it was.
						if (reaction_timer < 0.5f) {
							lane2_speed_bg_text.text = string.Empty;
							lane2_speed_text.text = string.Empty;
						}
						else if (reaction_timer < 0.6f) {
							lane2_speed_bg_text.text = "RT WOW!";
							lane2_speed_text.text = "RT WOW!";
						} else if (reaction_timer < 0.75f) {
							lane2_speed_bg_text.text = "GREAT RT";
							lane2_speed_text.text = "GREAT RT";
						} else if (reaction_timer < 1.0f) {
							lane2_speed_bg_text.text = "GOOD RT";
							lane2_speed_text.text = "GOOD RT";
						} 
					} else {
						lane1_rt_bg_text.text = "RT:"+rt_sec+"."+substring;
						lane1_rt_text.text = "RT:"+rt_sec+"."+substring;

						if (reaction_timer < 0.5f) {
							lane1_speed_bg_text.text = string.Empty;
							lane1_speed_text.text = string.Empty;
						}
						else if (reaction_timer < 0.6f) {
							lane1_speed_bg_text.text = "RT WOW!";
							lane1_speed_text.text = "RT WOW!";
						} else if (reaction_timer < 0.75f) {
							lane1_speed_bg_text.text = "GREAT RT";
							lane1_speed_text.text = "GREAT RT";
						} else if (reaction_timer < 1.0f) {
							lane1_speed_bg_text.text = "GOOD RT";
							lane1_speed_text.text = "GOOD RT";
						} 
					}
						
				}
			}
		}

		// While the reaction timer runs, lanes without a recorded time show the live value; it
		// stops once both lanes are set, which a foul also does via rt_set.
		if (start_reaction_timer) {
			reaction_timer += Time.deltaTime;
			rt_sec = (int)reaction_timer;
			rt_sub = (int)((reaction_timer-rt_sec)*1000.0f);

			if (rt_sub<10) {
				substring = "00"+(int)rt_sub+"";
			} else if (rt_sub <100) {
				substring = "0"+(int)rt_sub+"";
			} else {
				substring = ((int)rt_sub)+string.Empty;
			}
			if (!rt_set[0] && !racers[0].foulStart) {
				lane2_rt_bg_text.text = ""+rt_sec+"."+substring;
				lane2_rt_text.text = ""+rt_sec+"."+substring;
			}

			if (!rt_set[1] && !racers[0].foulStart) {
				lane1_rt_bg_text.text = ""+rt_sec+"."+substring;
				lane1_rt_text.text = ""+rt_sec+"."+substring;
			}

			if (rt_set[0] && rt_set[1]) {
				start_reaction_timer = false;
			}
		}

		// show_result freezes the elapsed-time clock; otherwise, after the start, it advances and
		// is formatted the same way as the reaction time.
		if (show_result) {
		} else if (drag_started) {

			time += Time.deltaTime;
			sec = (int)time;
			sub = (int)((time-sec)*1000.0f);

			if (sub<10) {
				substring = "00"+(int)sub+"";
			} else if (sub < 100) {
				substring = "0"+(int)sub+"";
			} else {
				substring = (int)sub+string.Empty;
			}

			// A lane's ET stops updating once its car crosses the finish, so the last shown value
			// stays; a crashed car shows "DNF".
			if (!racers[0].crossed_finish && !racers[0].crashed && !racers[0].foulStart) {
				lane2_et_text.text = sec+"."+substring;
				lane2_et_bg_text.text =  sec+"."+substring;
			} else if (racers[0].crashed) {
				lane2_et_text.text = "DNF";
				lane2_et_bg_text.text = "DNF";
			}

			if (!racers[1].crossed_finish && !racers[1].crashed && !racers[1].foulStart) {
				lane1_et_text.text = sec+"."+substring;
				lane1_et_bg_text.text =  sec+"."+substring;
			} else if (racers[1].crashed) {
				lane1_et_text.text = "DNF";
				lane1_et_bg_text.text = "DNF";
			}
		}

		// Once the player's car is more than 10 units past START_LINE, every tree light and
		// overlay is switched off a single time, guarded by tree_lights_out.
		if (racers [playerIndex].pos.z > START_LINE + 10) {

			if (tree_lights_out) {
				tree_lights_out = false;

				tree_overlay.enabled = false;
				tree_overlay_red [0].enabled = false;
				tree_overlay_red [1].enabled = false;
				for (int i=0;i<5;i++) {
					// tree_overlay_light is only indexed 0 to 3, while the tree_light sets go to
					// 4.
					if (i < 4) {
						tree_overlay_light [i].enabled = false;
					}
					tree_light [0][0][i].enabled = false;
					tree_light [1][0][i].enabled = false;

					tree_light [0][1][i].enabled = false;
					tree_light [1][1][i].enabled = false;
				}
			}
		} else {
			for (int i=0;i<2;i++) {
				// Near the line, each racer's two small bulbs light when wheel[1][0] is within
				// WHEEL_WIDTH of START_LINE-FOUL_RADIUS (first) or START_LINE+FOUL_RADIUS
				// (second), and both stay lit once dr_at_line is set.
				if (racers [i].pos.z < START_LINE + 5) {
					if ((racers[i].wheel [1] [0].transform.position.z > START_LINE - FOUL_RADIUS - WHEEL_WIDTH && racers [i].wheel [1] [0].transform.position.z < START_LINE - FOUL_RADIUS + WHEEL_WIDTH)
						|| racers [i].dr_at_line) {
						tree_bulb_small_mr[i][0][0].material.SetTextureOffset("_MainTex",new Vector2(0.75f,0));
						tree_bulb_small_mr[i][1][0].material.SetTextureOffset("_MainTex",new Vector2(0.75f,0));
					} else {
						tree_bulb_small_mr[i][0][0].material.SetTextureOffset("_MainTex",new Vector2(0.5f,0));
						tree_bulb_small_mr[i][1][0].material.SetTextureOffset("_MainTex",new Vector2(0.5f,0));
					}
					if ((racers [i].wheel [1] [0].transform.position.z > START_LINE + FOUL_RADIUS - WHEEL_WIDTH && racers [i].wheel [1] [0].transform.position.z < START_LINE + FOUL_RADIUS + WHEEL_WIDTH)
						|| racers [i].dr_at_line) {
						tree_bulb_small_mr[i][0][1].material.SetTextureOffset("_MainTex",new Vector2(0.75f,0));
						tree_bulb_small_mr[i][1][1].material.SetTextureOffset("_MainTex",new Vector2(0.75f,0));
					} else {
						tree_bulb_small_mr[i][0][1].material.SetTextureOffset("_MainTex",new Vector2(0.5f,0));
						tree_bulb_small_mr[i][1][1].material.SetTextureOffset("_MainTex",new Vector2(0.5f,0));
					}
				}
			}
		}
	}
}
