/*
 * Runs the staging, start-tree and timing sequence of a two-car drag race, advancing every timer
 * by Time.deltaTime, so it expects one call per frame. Two flags choose the phase. Until
 * dr_both_at_start is set, each car handled locally finishes its burnout and is driven back or
 * forward onto START_LINE. Until drag_started is set, the tree counts down and the position of
 * wheel[1][0] is checked for a foul start; after that, reaction times are frozen as each car
 * leaves the line. The reaction and elapsed-time readouts and the small and big tree bulbs are
 * then refreshed on every call, with racer 0 writing to the lane2 text fields and racer 1 to
 * lane1.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;

public partial class DragRaceGame : MonoBehaviour,IStoreListener
{
    /// <summary>
    /// The phase flags dr_both_at_start, drag_started and drag_done are only ever set in this
    /// method, never cleared, so nothing here returns the race to an earlier phase.
    /// </summary>
    void manageRaceNewer()
    {
		if (!dr_both_at_start) {
			// In a net race only the local car (playerIndex) is driven by this loop; offline and
			// in practice both cars are.
			for (int i = 0; i < 2; i++) {
				if (!this.net_race || i == this.playerIndex) {
					// opD_net_race is set to the other car's index and is read further down to see
					// whether the remote car has already reached the line.
					if (i == 0) {
						this.opD_net_race = 1;
					} else {
						this.opD_net_race = 0;
					}
					// Burnout state: it begins on the first call with the clutch pressed, and the
					// next branch then runs until the burnout is done and the car is moving to the
					// line.
					if (!this.racers [i].burnout_started) {
						if (this.racers [i].clutch) {
							this.racers [i].burnout_started = true;
						}
					} else if (!this.racers [i].burnout_done || !this.racers [i].moving_to_line) {
						// burnout_time runs down for every car except the player's car when it is
						// a jet; the expiry test further down only looks at it when wheel[1][0] is
						// still short of START_LINE.
						if (i != this.playerIndex || !this.racers [this.playerIndex].jet) {
							this.racers [i].burnout_time -= Time.deltaTime;
						}
						// Reaching START_LINE during the burnout ends it at once and passes the
						// car to the staging moves below.
						if (this.racers [i].wheel [1] [0].transform.position.z >= START_LINE) {
							if (!this.racers [i].burnout_done) { //MOVED TO LINE TOO EARLY***************************************
								// Only the player's first touch-up does this: it plays the stop
								// sound, and only if the clutch is held, then restarts afo_timer
								// with a 0.5 wait.
								if (i == this.playerIndex && !this.racers [i].burn_out_touched_up) {
									this.racers [i].burn_out_touched_up = true;
									if (this.racers [i].clutch) {
										this.racers [i].purpose = this.racers [i].play;
										this.racers [i].toPlay = this.racers [i].SOUND_AFOSTOP;
										this.racers [i].playSound ();
									}
									this.racers [i].afo_timer = 0f;
									this.racers [i].afo_wait = 0.5f;
								}
								this.racers [i].burnout_done = true;
								this.racers [i].spin_amt = 0f;
								this.racers [i].disablePedals (13);
								this.racers [i].releasePedals ();
							}
							// A jet gets movement_radius zeroed and, if past the line, switches
							// straight to moving_to_line with throttle -30 without first waiting
							// to stop.
							if (this.racers [i].jet) {
								this.racers [i].movement_radius = 0f;
								if (this.racers [i].wheel [1] [0].transform.position.z > START_LINE) { // moved too far**********************************
									this.racers [i].moving_to_line = true;
									this.racers [i].gas = true;
									this.racers [i].clutch = true;
									this.racers [i].clutch_amt = 1f;
									this.racers [i].accel_amt = 0.25f;
									this.racers [i].ThrottlePosition = -30f;
								}
							} else if (this.racers [i].Velocity.z < 0.001f) {
								// A non-jet car starts moving to the line only once Velocity.z is
								// below 0.001; until then the else branch below coasts it down.
								this.racers [i].moving_to_line = true;
								// Racer 0 shows its status on the lane2 texts and racer 1 on
								// lane1; this crossing holds throughout the method.
								if (i == 0) {
									this.lane2_speed_bg_text.text = "STAGING";
									this.lane2_speed_text.text = "STAGING";
								} else {
									this.lane1_speed_bg_text.text = "STAGING";
									this.lane1_speed_text.text = "STAGING";
								}
								// Past the line gives throttle -30 toward it and short of it gives
								// +30; with wheel[1][0] exactly on START_LINE neither case sets a
								// pedal.
								if (this.racers [i].wheel [1] [0].transform.position.z > START_LINE) { // moved too far**********************************
									
									this.racers [i].gas = true;
									this.racers [i].clutch = true;
									this.racers [i].clutch_amt = 1f;
									this.racers [i].accel_amt = 0.25f;
									this.racers [i].ThrottlePosition = -30f;
								} else if (this.racers [i].wheel [1] [0].transform.position.z < START_LINE) { // is too far from line********************************
									this.racers [i].gas = true;
									this.racers [i].clutch = true;
									this.racers [i].clutch_amt = 1f;
									this.racers [i].accel_amt = 0.25f;
									this.racers [i].ThrottlePosition = 30f;
								}
							} else {
								// Still rolling: clutch and accel are cut and Velocity.z and
								// movement_radius lose 5% per call (2.0, then 1.9, then 1.805)
								// until the stop test above passes.
								this.racers [i].clutch_amt = 0f;
								this.racers [i].accel_amt = 0f;
								this.racers [i].Velocity.z *= 0.95f;
								this.racers [i].movement_radius *= 0.95f;
							}
						} else if (!this.racers [i].clutch && this.racers [i].burnout_time < 0f) { //moved to line too late*************************************
							// This branch runs when burnout_time has expired with the clutch up
							// before the car reached START_LINE. It does the same done-bookkeeping
							// as the branch above, but disables pedals with code 10 rather than
							// 13.
							if (!this.racers [i].burnout_done) {
								if (i == this.playerIndex && !this.racers [i].burn_out_touched_up) {
									this.racers [i].burn_out_touched_up = true;
									if (this.racers [i].clutch) {
										this.racers [i].purpose = this.racers [i].play;
										this.racers [i].toPlay = this.racers [i].SOUND_AFOSTOP;
										this.racers [i].playSound ();
									}
									this.racers [i].afo_timer = 0f;
									this.racers [i].afo_wait = 0.5f;
								}
								this.racers [i].burnout_done = true;
								this.racers [i].spin_amt = 0f;
								this.racers [i].releasePedals ();
								this.racers [i].disablePedals (10);
							}

							// Once stopped the car heads for the line, and moving_to_line_in_front
							// records whether it comes from past the line (true) or from behind it
							// (false). While it still rolls, only movement_radius decays, by 8%
							// per call.
							if (this.racers [i].Velocity.z < 0.001f) {
								this.racers [i].moving_to_line = true;
								if (this.racers [i].wheel [1] [0].transform.position.z > START_LINE) { // moved too far**********************************
									
									this.racers [i].gas = true;
									this.racers [i].clutch = true;
									this.racers [i].clutch_amt = 1f;
									this.racers [i].accel_amt = 0.25f;
									this.racers [i].ThrottlePosition = -30f;
									this.racers [i].moving_to_line_in_front = true;
								} else if (this.racers [i].wheel [1] [0].transform.position.z < START_LINE) { // is too far from line********************************
									this.racers [i].gas = true;
									this.racers [i].clutch = true;
									this.racers [i].clutch_amt = 1f;
									this.racers [i].accel_amt = 0.25f;
									this.racers [i].ThrottlePosition = 30f;
									this.racers [i].moving_to_line_in_front = false;
								}
							} else {
								this.racers [i].movement_radius *= 0.92f;
							}
						}
					} else if (!this.racers [i].dr_at_line) {
						//moving to line*****************************************************
						if (this.racers [i].wheel [1] [0].transform.position.z > START_LINE) {
							// Within 5 units of the line the car creeps, using accel 0.05 and
							// throttle -5 instead of 0.25 and -30. movement_radius shrinks by 7%
							// while above -0.03 and is otherwise held at -0.08: 0.1 becomes 0.093,
							// while -0.05 is set to -0.08 and stays there.
							if(this.racers[i].wheel[1][0].transform.position.z-START_LINE<5f){
								if(this.racers[i].movement_radius>-0.03f){
									this.racers[i].movement_radius*=0.93f;
								}else{
									this.racers[i].movement_radius=-0.08f;
								}
								this.racers[i].gas=true;
								this.racers[i].clutch=true;
								this.racers[i].clutch_amt=1f;
								this.racers[i].accel_amt=0.05f;
								this.racers[i].ThrottlePosition=-5f;
							}else{
								this.racers [i].gas = true;
								this.racers [i].clutch = true;
								this.racers [i].clutch_amt = 1f;
								this.racers [i].accel_amt = 0.25f;
								this.racers [i].ThrottlePosition = -30f;
							}
						} else if (this.racers [i].wheel [1] [0].transform.position.z < START_LINE) {
							// This mirrors the case above for a car short of the line, with
							// positive throttle. Here movement_radius shrinks by 7% while above
							// 0.03 and is reset to 0.08 otherwise, so it cycles: 0.08 drops to
							// about 0.029 after 14 decays, then jumps back to 0.08.
							if(START_LINE-this.racers[i].wheel[1][0].transform.position.z<5f){
								if(this.racers[i].movement_radius>0.03f){
									this.racers[i].movement_radius*=0.93f;
								}else{
									this.racers[i].movement_radius=0.08f;
								}
								this.racers[i].gas=true;
								this.racers[i].clutch=true;
								this.racers[i].clutch_amt=1f;
								this.racers[i].accel_amt=0.05f;
								this.racers[i].ThrottlePosition=5f;
							}else{
								this.racers [i].gas = true;
								this.racers [i].clutch = true;
								this.racers [i].clutch_amt = 1f;
								this.racers [i].accel_amt = 0.25f;
								this.racers [i].ThrottlePosition = 30f;
							}
						}
						//at line****************************************************************
						if (this.racers [i].wheel [1] [0].transform.position.z > START_LINE - FOUL_RADIUS){
							// This test runs in the same call as the approach code above. A car
							// strictly within FOUL_RADIUS of START_LINE has the throttle just set
							// released, is marked dr_at_line, and is no longer handled by the
							// approach branch.
							if (this.racers [i].wheel [1] [0].transform.position.z < START_LINE + FOUL_RADIUS) {
								this.racers [i].releasePedals ();
								this.racers [i].enablePedals (10);
								if (i == this.playerIndex) {
									this.racers [i].did_afo_start = false;
								}
								// In a net race this fires when the local car arrives after the
								// remote car is already at the line. The message carries only
								// DateTime.Now.Millisecond, a value from 0 to 999. Offline,
								// outside practice, the opponent car is given the player's tire
								// temperature.
								if (this.net_race && this.racers [this.opD_net_race].dr_at_line) {
									this.playnet.send ("STREAM<~>S<~>" + DateTime.Now.Millisecond + "<~>");
								} else if (!this.practice) {
									this.racers [this.opponentIndex2].tire_temp = this.racers [this.playerIndex].tire_temp;
								}
								this.racers [i].dr_at_line = true;
								if (i == 0) {
									this.lane2_speed_bg_text.text = "WAITING";
									this.lane2_speed_text.text = "WAITING";
								} else {
									this.lane1_speed_bg_text.text = "WAITING";
									this.lane1_speed_text.text = "WAITING";
								}
								this.racers [i].movement_radius = 0f;
								this.racers [i].spin_amt = 0f;
								this.racers [i].force = 0f;
							}
						}
					}
				}
			}
			// Staging is complete when both cars are at the line offline, when only the player is
			// in practice, or when the player and opponentIndex2 are in a net race. Only then is
			// the tree overlay shown; the countdown phase begins on the next call.
			if (!this.net_race && !this.practice && this.racers [0].dr_at_line && this.racers [1].dr_at_line || (!this.net_race && this.practice && this.racers [this.playerIndex].dr_at_line || (this.net_race && this.racers [this.playerIndex].dr_at_line && this.racers [this.opponentIndex2].dr_at_line))) {
				this.dr_both_at_start = true;
				this.tree_overlay.enabled = true;
			}
		} else if (!this.drag_started) {
			//FOUL START FALSE START*************************************************************************************
			if((pro_tree&&racers[playerIndex].ReactionTime<.4)||(!pro_tree&&racers[playerIndex].ReactionTime<.5)){
				// Foul checks only run while the player's ReactionTime is under 0.4 with pro_tree,
				// or under 0.5 without it. A car counts as fouled once wheel[1][0] passes
				// START_LINE + 2 × FOUL_RADIUS.
				if (this.racers [0].wheel [1] [0].transform.position.z > START_LINE + FOUL_RADIUS*2) {
					// Racer 0's foul is acted on when it is the local car in practice or net
					// races, and always in an offline race; racer 0 sets show_foul_start[1] and
					// racer 1 sets entry 0.
					if ((this.practice && this.playerIndex == 0) || (this.net_race && this.playerIndex == 0) || (!this.net_race && !this.practice)) {
						this.racers [0].foulStart = true;
						if (!this.net_race) {
							this.show_result = true;
						}
						this.show_foul_start [1] = true;
						// When the player is racer 1, racer 0 is the opponent, so
						// plr_reaction[my_opponent] grows by 0.1 and is saved under the
						// PlayerPrefs key pRT[n]: 0.50 becomes 0.60. A foul by racer 1 further
						// down scales the value by 1.1 instead, so 0.50 becomes 0.55.
						if (this.playerIndex == 1) {
							this.plr_reaction [this.my_opponent] += 0.1f;
							PlayerPrefs.SetFloat ("pRT[" + this.my_opponent + "]", this.plr_reaction [this.my_opponent]);
						} else {
							// When the fouling car is the player's, a net race records its time as
							// 200000, and in either mode its idle sound is queued with a 0.1 hold.
							if (this.net_race) {
								this.racers [this.playerIndex].time = 200000f;
							}
							this.sound_do_idle [this.playerIndex] = true;
							this.sound_idle_hold [this.playerIndex] = 0.1f;
						}
						// A foul ends the race on the spot. The started, done and result flags are
						// set, and rt_set marks this car's reaction time as handled so the timing
						// phase never writes it. Its lane readouts are cleared and show FOUL
						// START.
						this.drag_started = true;
						this.show_result = true;
						this.racers [0].started = true;
						this.racers [1].started = true;
						this.drag_done = true;
						this.rt_set [0] = true;
						this.lane1_race_over_et.text = string.Empty;
						this.lane1_race_over_rt.text = string.Empty;
						this.lane2_et_text.text = string.Empty;
						this.lane2_et_bg_text.text = string.Empty;
						this.lane2_rt_text.text = string.Empty;
						this.lane2_rt_bg_text.text = string.Empty;
						this.lane2_race_over_et.enabled = true;
						this.lane2_race_over_et.text = "FOUL START";
						this.lane2_speed_text.text = "FOUL START";
						this.lane2_speed_bg_text.text = "FOUL START";
						rt_set [0] = true;
					}
				}
				// Same handling for racer 1, whose messages go to the lane1 fields.
				if (this.racers [1].wheel [1] [0].transform.position.z > START_LINE + FOUL_RADIUS*2) {
					if ((this.practice && this.playerIndex == 1) || (this.net_race && this.playerIndex == 1) || (!this.practice && !this.net_race)) {
						this.racers [1].foulStart = true;
						this.show_foul_start [0] = true;
						if (!this.net_race) {
							this.show_result = true;
						}
						if (this.playerIndex == 0) {
							this.plr_reaction [this.my_opponent] *= 1.1f;
							PlayerPrefs.SetFloat ("pRT[" + this.my_opponent + "]", this.plr_reaction [this.my_opponent]);
						} else {
							if (this.net_race) {
								this.racers [this.playerIndex].time = 200000f;
							}
							this.sound_do_idle [this.playerIndex] = true;
							this.sound_idle_hold [this.playerIndex] = 0.1f;
						}
						this.drag_started = true;
						this.show_result = true;
						this.racers [0].started = true;
						this.racers [1].started = true;
						this.drag_done = true;
						this.rt_set [1] = true;
						this.lane1_et_text.text = string.Empty;
						this.lane1_et_bg_text.text = string.Empty;
						this.lane1_rt_text.text = string.Empty;
						this.lane1_rt_bg_text.text = string.Empty;
						this.lane1_race_over_et.enabled = true;
						this.lane1_race_over_et.text = "FOUL START";
						this.lane1_speed_text.text = "FOUL START";
						this.lane1_speed_bg_text.text = "FOUL START";
						this.lane2_race_over_et.text = string.Empty;
						this.lane2_race_over_rt.text = string.Empty;
						rt_set [1] = true;
					}
				}
			}
			// The tree only advances while nobody has fouled, and in practice only the player
			// counts. A foul found above in this same call goes straight to the else branch, so
			// the red bulb shows on the same frame.
			if ((!this.practice && !this.racers [this.playerIndex].foulStart && !this.racers [this.opponentIndex2].foulStart) || (this.practice && !this.racers [this.playerIndex].foulStart)) {
				// drag_start_wait delays the first light. After it, christmas_tree_counter runs
				// down, and each time it goes negative it is reloaded with 0.4 (pro_tree) or 0.5
				// and the light index advances by one.
				this.drag_start_wait -= Time.deltaTime;
				if (this.drag_start_wait <= 0.0) {
					this.christmas_tree_counter -= Time.deltaTime;
					if (this.christmas_tree_counter < 0.0) {
						if(pro_tree){
							christmas_tree_counter=0.4f;
						}else{
							christmas_tree_counter=0.5f;
						}
						++this.christmas_tree_light;
						this.tree_light_on = this.christmas_tree_light;
						// At light 2 the opponent's countdown is loaded from
						// plr_reaction[my_opponent]; the flag keeps it from being reloaded on
						// later lights.
						if (this.tree_light_on == 2 && !this.start_opD_reaction_timer) {
							this.start_opD_reaction_timer = true;
							this.opd_reaction_time=this.plr_reaction[this.my_opponent];
						}
						// Light 3 is the launch. The player's reaction clock starts from 0, the
						// race clock is reset to 0, the opponent may drop its clutch, and both
						// cars are marked started, so the next call runs the timing phase. With a
						// 0.5 interval this comes 0.5 s after light 2.
						if (this.tree_light_on == 3) {
							if (!this.start_reaction_timer) {
								this.start_reaction_timer = true;
								this.reaction_timer = 0f;
							}
							this.opponent_drop_clutch = true;
							this.drag_started = true;
							this.racers [0].started = true;
							this.racers [1].started = true;
							this.tree_lights_out = true;
							this.time = 0f;
						}
						// On all four bulb sets, texture offset x 0.75 goes with enabling the
						// matching overlay and 0.5 with disabling it. A pro_tree changes nothing
						// at light 1, lights all three bulbs together at light 2, and from light 3
						// clears them and lights only the current index. The standard tree clears
						// every bulb below the current index and lights the current one, so the
						// lights move in sequence.
						if (pro_tree) {
							if (tree_light_on == 2) {
								for (int j = 0; j < 3; j++) {
									tree_bulb_big_mr [0] [0] [j].material.SetTextureOffset ("_MainTex", new Vector2 (0.75f, tree_y_textureOffset [j]));
									tree_bulb_big_mr [0] [1] [j].material.SetTextureOffset ("_MainTex", new Vector2 (0.75f, tree_y_textureOffset [j]));
									tree_bulb_big_mr [1] [0] [j].material.SetTextureOffset ("_MainTex", new Vector2 (0.75f, tree_y_textureOffset [j]));
									tree_bulb_big_mr [1] [1] [j].material.SetTextureOffset ("_MainTex", new Vector2 (0.75f, tree_y_textureOffset [j]));
									tree_overlay_light [j].enabled = true;
								}
							} else if (tree_light_on > 2) {
								for (int j = 0; j < 3; j++) {
									tree_bulb_big_mr [0] [0] [j].material.SetTextureOffset ("_MainTex", new Vector2 (0.5f, tree_y_textureOffset [j]));
									tree_bulb_big_mr [0] [1] [j].material.SetTextureOffset ("_MainTex", new Vector2 (0.5f, tree_y_textureOffset [j]));
									tree_bulb_big_mr [1] [0] [j].material.SetTextureOffset ("_MainTex", new Vector2 (0.5f, tree_y_textureOffset [j]));
									tree_bulb_big_mr [1] [1] [j].material.SetTextureOffset ("_MainTex", new Vector2 (0.5f, tree_y_textureOffset [j]));
									tree_overlay_light [j].enabled = false;
								}
								tree_bulb_big_mr [0] [0] [tree_light_on].material.SetTextureOffset ("_MainTex", new Vector2 (0.75f, tree_y_textureOffset [tree_light_on]));
								tree_bulb_big_mr [0] [1] [tree_light_on].material.SetTextureOffset ("_MainTex", new Vector2 (0.75f, tree_y_textureOffset [tree_light_on]));
								tree_bulb_big_mr [1] [0] [tree_light_on].material.SetTextureOffset ("_MainTex", new Vector2 (0.75f, tree_y_textureOffset [tree_light_on]));
								tree_bulb_big_mr [1] [1] [tree_light_on].material.SetTextureOffset ("_MainTex", new Vector2 (0.75f, tree_y_textureOffset [tree_light_on]));
								tree_overlay_light [tree_light_on].enabled = true;
							}
						} else {
							for (int i = 0; i < this.tree_light_on; ++i) {
								this.tree_bulb_big_mr [0] [0] [i].material.SetTextureOffset ("_MainTex", new Vector2 (0.5f, this.tree_y_textureOffset [i]));
								this.tree_bulb_big_mr [0] [1] [i].material.SetTextureOffset ("_MainTex", new Vector2 (0.5f, this.tree_y_textureOffset [i]));
								this.tree_bulb_big_mr [1] [0] [i].material.SetTextureOffset ("_MainTex", new Vector2 (0.5f, this.tree_y_textureOffset [i]));
								this.tree_bulb_big_mr [1] [1] [i].material.SetTextureOffset ("_MainTex", new Vector2 (0.5f, this.tree_y_textureOffset [i]));
								this.tree_overlay_light [i].enabled = false;
							}
							this.tree_bulb_big_mr [0] [0] [this.tree_light_on].material.SetTextureOffset ("_MainTex", new Vector2 (0.75f, this.tree_y_textureOffset [this.tree_light_on]));
							this.tree_bulb_big_mr [0] [1] [this.tree_light_on].material.SetTextureOffset ("_MainTex", new Vector2 (0.75f, this.tree_y_textureOffset [this.tree_light_on]));
							this.tree_bulb_big_mr [1] [0] [this.tree_light_on].material.SetTextureOffset ("_MainTex", new Vector2 (0.75f, this.tree_y_textureOffset [this.tree_light_on]));
							this.tree_bulb_big_mr [1] [1] [this.tree_light_on].material.SetTextureOffset ("_MainTex", new Vector2 (0.75f, this.tree_y_textureOffset [this.tree_light_on]));
							this.tree_overlay_light [this.tree_light_on].enabled = true;
						}
						// Of the five tree lights, only the one at the current index is enabled,
						// and only in set [0][0].
						for (int i = 0; i < 5; ++i) {
							if (i == this.tree_light_on) {
								this.tree_light [0] [0] [i].enabled = true;
							} else {
								this.tree_light [0] [0] [i].enabled = false;
							}
						}
					}
				}
				// Offline, the opponent drops its clutch when its countdown crosses zero. The
				// value is then parked at -1000001, below the -100000 guard, so this fires once: a
				// stored 0.6 loaded at light 2 fires 0.6 s later.
				if (!net_race && start_opD_reaction_timer) {
					opd_reaction_time -= Time.deltaTime;
					if (opd_reaction_time < 0f && opd_reaction_time > -100000f) {
						Debug.Log ("Opponent drop clutch");
						opponent_drop_clutch = true;
						opd_reaction_time = -1000001f;
					}
				}
			} else {
				// If the player fouled, the index-4 bulb lights in the opponent's lane, otherwise
				// in the player's lane; in both cases the red overlay is enabled for the
				// opponent's lane.
				if (racers [playerIndex].foulStart) {
					this.tree_light_on = 4;
					this.tree_bulb_big_mr [this.racers [this.opponentIndex2].lane] [0] [this.tree_light_on].material.SetTextureOffset ("_MainTex", new Vector2 (0.75f, this.tree_y_textureOffset [this.tree_light_on]));
					this.tree_bulb_big_mr [this.racers [this.opponentIndex2].lane] [1] [this.tree_light_on].material.SetTextureOffset ("_MainTex", new Vector2 (0.75f, this.tree_y_textureOffset [this.tree_light_on]));
					this.tree_overlay_red [this.racers [this.opponentIndex2].lane].enabled = true;
				} else {
					this.tree_light_on = 4;
					this.tree_bulb_big_mr [this.racers [this.playerIndex].lane] [0] [this.tree_light_on].material.SetTextureOffset ("_MainTex", new Vector2 (0.75f, this.tree_y_textureOffset [this.tree_light_on]));
					this.tree_bulb_big_mr [this.racers [this.playerIndex].lane] [1] [this.tree_light_on].material.SetTextureOffset ("_MainTex", new Vector2 (0.75f, this.tree_y_textureOffset [this.tree_light_on]));
					this.tree_overlay_red [this.racers [this.opponentIndex2].lane].enabled = true;
				}
				// After a foul, both cars' pedals are released and disabled with code 11 and their
				// spin_angle is cleared.
				drag_done = true;
                this.racers[0].releasePedals();
                this.racers[0].disablePedals(11);
                this.racers[1].releasePedals();
                this.racers[1].disablePedals(11);
				this.racers [0].spin_angle = 0.0f;
				this.racers [1].spin_angle = 0.0f;
			}
		} else {
			// Timing phase: each car's reaction time is frozen the first time wheel[1][0] passes
			// START_LINE + FOUL_RADIUS + WHEEL_WIDTH, unless it fouled. rt_set makes this happen
			// once per car.
			for (int i = 0; i < 2; i++) {
				if (this.racers [i].wheel [1] [0].transform.position.z > START_LINE + FOUL_RADIUS + WHEEL_WIDTH && !this.racers [i].foulStart && !rt_set [i]) {
					this.rt_set [i] = true;
					// The timer is split into truncated whole seconds and milliseconds, and the
					// milliseconds are padded to three digits: 0.0734 gives rt_sec 0, rt_sub 73
					// and the text RT:0.073.
					this.rt_sec = (int)this.reaction_timer;
					this.rt_sub = (int)(((double)this.reaction_timer - (double)this.rt_sec) * 1000.0);
					if (this.rt_sub < 10.0) {
						this.substring = "00" + (int)this.rt_sub;
					} else if (this.rt_sub < 100.0) {
						this.substring = "0" + (int)this.rt_sub;
					} else {
						this.substring = (int)this.rt_sub + string.Empty;
					}
					if (i == 0) {
						this.lane2_rt_bg_text.text = "RT:" + this.rt_sec + "." + this.substring;
						this.lane2_rt_text.text = "RT:" + this.rt_sec + "." + this.substring;
						// The rating for lane2 is blank under 0.5, RT WOW! under 0.6, GREAT RT
						// under 0.75 and GOOD RT under 1.0; at 1.0 or more the speed text is left
						// as it was.
						if (this.reaction_timer < 0.5) {
							this.lane2_speed_bg_text.text = string.Empty;
							this.lane2_speed_text.text = string.Empty;
						} else if (this.reaction_timer < 0.6) {
							this.lane2_speed_bg_text.text = "RT WOW!";
							this.lane2_speed_text.text = "RT WOW!";
						} else if (this.reaction_timer < 0.75) {
							this.lane2_speed_bg_text.text = "GREAT RT";
							this.lane2_speed_text.text = "GREAT RT";
						} else if (this.reaction_timer < 1.0) {
							this.lane2_speed_bg_text.text = "GOOD RT";
							this.lane2_speed_text.text = "GOOD RT";
						}
					} else {
						this.lane1_rt_bg_text.text = "RT:" + this.rt_sec + "." + this.substring;
						this.lane1_rt_text.text = "RT:" + this.rt_sec + "." + this.substring;
						if (this.reaction_timer < 0.5) {
							this.lane1_speed_bg_text.text = string.Empty;
							this.lane1_speed_text.text = string.Empty;
						}
						if (this.reaction_timer < 0.6) {
							this.lane1_speed_bg_text.text = "RT WOW!";
							this.lane1_speed_text.text = "RT WOW!";
						} else if (this.reaction_timer < 0.75) {
							this.lane1_speed_bg_text.text = "GREAT RT";
							this.lane1_speed_text.text = "GREAT RT";
						} else if (this.reaction_timer < 1.0) {
							this.lane1_speed_bg_text.text = "GOOD RT";
							this.lane1_speed_text.text = "GOOD RT";
						}
					}
				}
			}
		}
		// The live reaction clock runs from light 3 and shows its running value on each lane until
		// that lane's rt_set freezes it. It stops once both entries are set, and a foul also sets
		// an entry.
		if (this.start_reaction_timer) {
			this.reaction_timer += Time.deltaTime;
			this.rt_sec = (int)this.reaction_timer;
			this.rt_sub = (int)(((double)this.reaction_timer - (double)this.rt_sec) * 1000.0);
			if (this.rt_sub < 10.0) {
				this.substring = "00" + (int)this.rt_sub;
			} else if (this.rt_sub < 100.0) {
				this.substring = "0" + (int)this.rt_sub;
			} else {
				this.substring = (int)this.rt_sub + string.Empty;
			}
			if (!this.rt_set [0] && !this.racers [0].foulStart) {
				this.lane2_rt_bg_text.text = this.rt_sec + "." + this.substring;
				this.lane2_rt_text.text = this.rt_sec + "." + this.substring;
			}
			if (!this.rt_set [1] && !this.racers [0].foulStart) {
				this.lane1_rt_bg_text.text = this.rt_sec + "." + this.substring;
				this.lane1_rt_text.text = this.rt_sec + "." + this.substring;
			}
			if (this.rt_set [0] && this.rt_set [1]) {
				this.start_reaction_timer = false;
			}
		}
		// While show_result is set, which any foul does, the elapsed-time clock stays frozen.
		// Otherwise, once drag_started is set, time accumulates from the 0 set at light 3 and is
		// formatted like the reaction time.
		if (this.show_result) {
			
		} else if (this.drag_started) {
			this.time += Time.deltaTime;
			this.sec = (int)this.time;
			this.sub = (int)(((double)this.time - (double)this.sec) * 1000.0);
			if (this.sub < 10.0) {
				this.substring = "00" + (int)this.sub;
			} else if (this.sub < 100.0) {
				this.substring = "0" + (int)this.sub;
			} else {
				this.substring = (int)this.sub + string.Empty;
			}
			// Each lane keeps ticking until its car crosses the finish, crashes or fouls. A crash
			// replaces the time with DNF; after a finish this method leaves the text alone.
			if (!this.racers [0].crossed_finish && !this.racers [0].crashed && !this.racers [0].foulStart) {
				this.lane2_et_text.text = this.sec + "." + this.substring;
				this.lane2_et_bg_text.text = this.sec + "." + this.substring;
			} else if (this.racers [0].crashed) {
				this.lane2_et_text.text = "DNF";
				this.lane2_et_bg_text.text = "DNF";
			}
			if (!this.racers [1].crossed_finish && !this.racers [1].crashed && !this.racers [1].foulStart) {
				this.lane1_et_text.text = this.sec + "." + this.substring;
				this.lane1_et_bg_text.text = this.sec + "." + this.substring;
			} else if (this.racers [1].crashed) {
				this.lane1_et_text.text = "DNF";
				this.lane1_et_bg_text.text = "DNF";
			}
		}
		// Once the player's car is more than 10 units past START_LINE, the tree is cleared a
		// single time, guarded by tree_lights_out, which only light 3 sets. The clearing disables
		// four overlay lights and all five lights in each of the four tree_light sets.
		if (this.racers [this.playerIndex].pos.z > START_LINE + 10) {
			if (this.tree_lights_out) {
				this.tree_lights_out = false;
				this.tree_overlay.enabled = false;
				tree_overlay_red [0].enabled = false;
				tree_overlay_red [1].enabled = false;
				for (int i = 0; i < 5; ++i) {
					if (i < 4) {
						this.tree_overlay_light [i].enabled = false;
					}
					this.tree_light [0] [0] [i].enabled = false;
					this.tree_light [1] [0] [i].enabled = false;
					this.tree_light [0] [1] [i].enabled = false;
					this.tree_light [1] [1] [i].enabled = false;
				}
			}
		} else {
			// Until then, the small bulbs are refreshed for each car still less than 5 units past
			// the line. Bulb 0 lights while wheel[1][0] is within WHEEL_WIDTH of START_LINE -
			// FOUL_RADIUS, bulb 1 while it is within WHEEL_WIDTH of START_LINE + FOUL_RADIUS, and
			// both stay lit once the car is dr_at_line. With FOUL_RADIUS 1 and WHEEL_WIDTH 0.5, a
			// car at START_LINE - 1.2 lights only bulb 0.
			for (int i = 0; i < 2; i++) {
				if (this.racers [i].pos.z < START_LINE + 5f) {
					if ((this.racers [i].wheel [1] [0].transform.position.z > START_LINE - FOUL_RADIUS - WHEEL_WIDTH && this.racers [i].wheel [1] [0].transform.position.z < START_LINE - FOUL_RADIUS + WHEEL_WIDTH) || this.racers [i].dr_at_line) {
						this.tree_bulb_small_mr [i] [0] [0].material.SetTextureOffset ("_MainTex", new Vector2 (0.75f, 0f));
						this.tree_bulb_small_mr [i] [1] [0].material.SetTextureOffset ("_MainTex", new Vector2 (0.75f, 0f));
					} else {
						this.tree_bulb_small_mr [i] [0] [0].material.SetTextureOffset ("_MainTex", new Vector2 (0.5f, 0f));
						this.tree_bulb_small_mr [i] [1] [0].material.SetTextureOffset ("_MainTex", new Vector2 (0.5f, 0f));
					}
					if ((this.racers [i].wheel [1] [0].transform.position.z > START_LINE + FOUL_RADIUS - WHEEL_WIDTH && this.racers [i].wheel [1] [0].transform.position.z < START_LINE + FOUL_RADIUS + WHEEL_WIDTH) || this.racers [i].dr_at_line) {
						this.tree_bulb_small_mr [i] [0] [1].material.SetTextureOffset ("_MainTex", new Vector2 (0.75f, 0f));
						this.tree_bulb_small_mr [i] [1] [1].material.SetTextureOffset ("_MainTex", new Vector2 (0.75f, 0f));
					} else {
						this.tree_bulb_small_mr [i] [0] [1].material.SetTextureOffset ("_MainTex", new Vector2 (0.5f, 0f));
						this.tree_bulb_small_mr [i] [1] [1].material.SetTextureOffset ("_MainTex", new Vector2 (0.5f, 0f));
					}
				}
			}
		}
	}
}
