/*
 * Places the camera and handles the keyboard for each screen of the drag race game. updateCamera
 * aims the camera by cam_type while the player's racer is short of the finish, only re-aims it
 * after the finish, and copies the camera position to this object. The DoKeyStroke methods cover
 * the race, bracket, season, pit, settings and main screens. They read Unity Input, change the
 * racer at racers[playerIndex], shared game fields and PlayerPrefs, and move between screens
 * through ChangeState. LeaveRace and LeaveNetRace stop and hide racer slots 0 and 1 before moving
 * on. ResetSeason clears stored season progress, and AdjustMoneyAmtToLevel scales fees by skill
 * level.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Runtime.InteropServices;
using System;
using Stores;
using UnityEngine.Purchasing;

public partial class DragRaceGame : MonoBehaviour, IStoreListener
{

	/// <summary>
	/// The player's racer is read at racers[playerIndex] and the rival at racers[opponentIndex2],
	/// so both indexes must be valid before any call.
	/// </summary>
	void updateCamera(){
		// The run counts as finished once z reaches QUARTER_MILE + START_LINE - 1, so the
		// post-finish branch takes over one unit before the line itself.
		if(racers[playerIndex].pos.z < QUARTER_MILE + START_LINE - 1){
			if(cam_type == 0){
				// Before the racer stages, the camera spirals in. Each call turns the angle by
				// CAMERA_START_ANGLE/steps in the negative direction and shrinks the radius and
				// height by CAMERA_START_RADIUS/steps and CAMERA_START_Y/steps. After steps calls
				// both are near zero; for example, with steps 100 and CAMERA_START_Y 5 the height
				// drops 0.05 per call.
				if(!racers[playerIndex].dr_at_line){
					if(cam_start.y > 0){
						float cam_start_rad = Mathf.Deg2Rad * cam_start_angle;
						cam_start.x = Mathf.Sin(cam_start_rad) * cam_start_radius;
						cam_start.z = Mathf.Cos(cam_start_rad) * cam_start_radius;
						cam_start_angle += CAMERA_START_ANGLE/-steps;
						cam_start_radius -= CAMERA_START_RADIUS/steps;
						cam_start.y -= CAMERA_START_Y/steps;
						// Zeroing the whole offset once the radius crosses zero also zeroes y,
						// which ends the spiral above even if the height had not reached zero by
						// itself.
						if(cam_start_radius <= 0){
							cam_start = new Vector3(0,0,0);
						}
					}
					// The staging view is placed from cam_pos and START_LINE rather than from the
					// car, and it aims at the car's x and z with lookAtZ added ahead.
					camera.transform.position = new Vector3(cam_pos.x + cam_start.x, cam_pos.y + cam_start.y, START_LINE + cam_start.z);
					camera.transform.LookAt(new Vector3(racers[playerIndex].DragsterObject.transform.position.x, racers[playerIndex].transform.position.y, racers[playerIndex].DragsterObject.transform.position.z + racers[playerIndex].lookAtZ));
					moving_to_cam_pos_offset = START_LINE;
				}else if(racers[playerIndex].crashed){
					// A crash by a player in any slot other than 0 switches to the chase view
					// (cam_type 1) from the next call, with cam_last cleared.
					if(playerIndex != 0){
						cam_last = 0;
						cam_type = 1;
					}
					// After a crash cam_eye climbs 0.1 per call in y and z toward cam_crash,
					// pulling the view up and back. It can pass each target by less than 0.1.
					if(cam_eye.y < cam_crash.y){
						cam_eye.y += 0.1f;
					}
					if(cam_eye.z < cam_crash.z){
						cam_eye.z += 0.1f;
					}
					// In a race the camera's z follows racers[0] while it aims at the player; in
					// practice both the position and the aim follow the player.
					if(!practice){
						camera.transform.position = new Vector3(cam_pos.x + cam_eye.x, cam_pos.y + cam_eye.y, racers[0].DragsterObject.transform.position.z + cam_pos_offset + cam_eye.z);
						camera.transform.LookAt(new Vector3(racers[playerIndex].DragsterObject.transform.position.x, racers[playerIndex].DragsterObject.transform.position.y, racers[playerIndex].DragsterObject.transform.position.z + racers[playerIndex].lookAtZ));
					}else{
						camera.transform.position = new Vector3(cam_pos.x + cam_eye.x, cam_pos.y + cam_eye.y, racers[playerIndex].DragsterObject.transform.position.z + cam_pos_offset + cam_eye.z);
						camera.transform.LookAt(new Vector3(racers[playerIndex].DragsterObject.transform.position.x, racers[playerIndex].DragsterObject.transform.position.y, racers[playerIndex].DragsterObject.transform.position.z + racers[playerIndex].lookAtZ));
					}
				}else{
					// Same split between race and practice as in the crash branch, but cam_eye
					// does not drift.
					if(!practice){
						camera.transform.position = new Vector3(cam_pos.x + cam_eye.x, cam_pos.y + cam_eye.y, racers[0].DragsterObject.transform.position.z + cam_pos_offset + cam_eye.z);
						camera.transform.LookAt(new Vector3(racers[playerIndex].DragsterObject.transform.position.x, racers[playerIndex].DragsterObject.transform.position.y, racers[playerIndex].DragsterObject.transform.position.z + racers[playerIndex].lookAtZ));
					}else{
						camera.transform.position = new Vector3(cam_pos.x + cam_eye.x, cam_pos.y + cam_eye.y, racers[playerIndex].DragsterObject.transform.position.z + cam_pos_offset + cam_eye.z);
						camera.transform.LookAt(new Vector3(racers[playerIndex].DragsterObject.transform.position.x, racers[playerIndex].DragsterObject.transform.position.y, racers[playerIndex].DragsterObject.transform.position.z + racers[playerIndex].lookAtZ));
					}
				}
				
				// zoomOut is kept between 0 and 34 by the K and O keys, so the field of view runs
				// from 23 to 57 degrees.
				cam.fieldOfView = 23 + zoomOut;

				// Switches to camera 1 once the racer in slot 0 and lane 1 is more than 10 units
				// ahead of or behind the opponent after the start.
				if(playerIndex == 0 && Mathf.Abs(racers[playerIndex].pos.z - racers[opponentIndex2].pos.z) > 10 && drag_started && racers[playerIndex].lane == 1){
					changeCamera(1);
				}
				

			}else if(cam_type == 1){
				// The chase view sits on the centreline at height 2.03, 5 units behind the car. It
				// looks 3 units ahead on the centreline, or at the car itself after a crash so a
				// swerving car stays in frame.
				if(!racers[playerIndex].crashed){
					camera.transform.position = new Vector3(0, 2.03f, racers[playerIndex].DragsterObject.transform.position.z - 5);
					camera.transform.LookAt(new Vector3(0, 0, racers[playerIndex].DragsterObject.transform.position.z + 3));
				}else{
					camera.transform.position = new Vector3(0, 2.03f, racers[playerIndex].DragsterObject.transform.position.z - 5);
					camera.transform.LookAt(new Vector3(racers[playerIndex].DragsterObject.transform.position.x, racers[playerIndex].DragsterObject.transform.position.y, racers[playerIndex].DragsterObject.transform.position.z + 2));
				}
			}else if(cam_type == 2){
				// The cockpit view uses a per-dragster offset from DLib.cockpit_view_position,
				// lowered by ang_pos.x / 30; for example, an ang_pos.x of 15 lowers the eye by
				// 0.5. The target is 2 units straight ahead at the same height, so the view stays
				// level.
				camera.transform.position = new Vector3(racers[playerIndex].DragsterObject.transform.position.x + DLib.cockpit_view_position[racers[playerIndex].d_type].x, racers[playerIndex].DragsterObject.transform.position.y + DLib.cockpit_view_position[racers[playerIndex].d_type].y - (racers[playerIndex].ang_pos.x / 30), racers[playerIndex].DragsterObject.transform.position.z + DLib.cockpit_view_position[racers[playerIndex].d_type].z);
				camera.transform.LookAt(new Vector3(racers[playerIndex].DragsterObject.transform.position.x + DLib.cockpit_view_position[racers[playerIndex].d_type].x, racers[playerIndex].DragsterObject.transform.position.y + DLib.cockpit_view_position[racers[playerIndex].d_type].y - (racers[playerIndex].ang_pos.x / 30), racers[playerIndex].DragsterObject.transform.position.z + DLib.cockpit_view_position[racers[playerIndex].d_type].z + 2));
			}else if(cam_type == 3){
				// Fixed trackside cameras are chosen by the car's z band: before START_LINE + 3,
				// then below 50, 130, 200 and 276, then the last one. For example, a car at z 150
				// uses the camera at z 200 looking back toward 100.
				if(racers[playerIndex].DragsterObject.transform.position.z < START_LINE + 3){
					camera.transform.position = new Vector3(0,1.58f,24.86f);
					camera.transform.LookAt(new Vector3(0,0.11f,0));
				}else if(racers[playerIndex].DragsterObject.transform.position.z < 50){
					camera.transform.position = new Vector3(3.08f,2.87f,50);
					camera.transform.LookAt(new Vector3(0,0.4f,racers[playerIndex].DragsterObject.transform.position.z));
				}else if(racers[playerIndex].DragsterObject.transform.position.z < 130){
					camera.transform.position = new Vector3(-3.08f,1.87f,130);
					camera.transform.LookAt(new Vector3(0,0.4f,60));
				}else if(racers[playerIndex].DragsterObject.transform.position.z < 200){
					camera.transform.position = new Vector3(0,1f,200);
					camera.transform.LookAt(new Vector3(0,1,100));
				}else if(racers[playerIndex].DragsterObject.transform.position.z < 276){
					camera.transform.position = new Vector3(-5.8f,2.5f,264);
					camera.transform.LookAt(new Vector3(0,0,220));
				}else{
					// In the last band play slows to 0.05 time scale unless the car crashed or its
					// tires failed; the post-finish branch restores 1.
					if(racers[playerIndex].crashed || racers[playerIndex].tires_failed){
						Time.timeScale = 1;
					}else{
						Time.timeScale = 0.05f;
					}
					camera.transform.position = new Vector3(-3.2f,1.85f,284);
					camera.transform.LookAt(new Vector3(0,0.5f,284));
				}
			}
		}else{
			if(Time.timeScale != 1){
				Time.timeScale = 1;
			}
			if(cam_type == 0){
				// After the finish the default view keeps aiming at the player while they have the
				// lower elapsed time or the opponent is still running. Otherwise the camera holds
				// its last aim.
				if(racers[playerIndex].ElapsedTime < racers[opponentIndex2].ElapsedTime || racers[opponentIndex2].pos.z < QUARTER_MILE + START_LINE - 1){
					camera.transform.LookAt(racers[playerIndex].pos);
				}
				cam.fieldOfView = 23 + zoomOut;
			}
		}
		transform.position = camera.transform.position;
	}

	/// <summary>
	/// Race keys. GetKey checks act on every call while a key is held, so the rev, brake and zoom
	/// rates depend on how often this runs; GetKeyDown and GetKeyUp act once per press.
	/// </summary>
	void DoKeyStroke(){
		// The pit offer works only once: touch_for_pit_cancelled blocks it afterwards, and the
		// first clutch press sets it too. in_pit_from_practice makes the pit's exit return
		// straight to play.
		if(Input.GetKeyUp(KeyCode.P) && !touch_for_pit_cancelled){ //Pit
			in_pit_from_practice = true;
			touch_for_pit_cancelled = true;
			pit_text_bg.enabled = false;
			pit_text.enabled = false;
			ChangeState(1000,GAME_PIT);
		}
		// Q and W hold a steer of -0.4 or 0.4 and reset it to 0 on release. The arrow keys below
		// give the same ±0.4 (0.2 × tilt.x / 0.2) but do not reset it on release.
		if(Input.GetKey(KeyCode.Q)) racers[playerIndex].steered = (float)-.4;
		if(Input.GetKeyUp(KeyCode.Q)) racers[playerIndex].steered = 0;
		if(Input.GetKey(KeyCode.W)) racers[playerIndex].steered = (float).4;
		if(Input.GetKeyUp(KeyCode.W)) racers[playerIndex].steered = 0;
		// Unless the doppler sound has already played, L plays SOUND_AFOSTOP with idle_hold at 1.3
		// for the call. A non-jet car then resets idle_hold to 0, pushes alcohol_pop_timer to 1000
		// and clears did_afo_start. In every case the throttle, gas and clutch drop and
		// flame_delay is rearmed.
		if(Input.GetKeyDown(KeyCode.L) && racers[playerIndex].control_enabled){
			if(racers[playerIndex].played_doppler == false){
                if (racers[playerIndex].jet == false){
                    racers[playerIndex].purpose = racers[playerIndex].play;
                    racers[playerIndex].toPlay = racers[playerIndex].SOUND_AFOSTOP;
                    racers[playerIndex].idle_hold = 1.3f;
                    racers[playerIndex].playSound();
                    racers[playerIndex].idle_hold = 0.0f;
                    racers[playerIndex].alcohol_pop_timer = 1000.0f;
                    racers[playerIndex].did_afo_start = false;
                }
                else{
                    racers[playerIndex].purpose = racers[playerIndex].play;
                    racers[playerIndex].toPlay = racers[playerIndex].SOUND_AFOSTOP;
                    racers[playerIndex].idle_hold = 1.3f;
                    racers[playerIndex].playSound();
                }
            }
			racers[playerIndex].flame_delay = racers[playerIndex].flame_delay_start;
			racers[playerIndex].do_idle=true;
			racers[playerIndex].accel_amt = 0f;
			racers[playerIndex].gas = false;
			racers[playerIndex].clutch = false;
		}
		if(Input.GetKey(KeyCode.O) && zoomOut > 0){ //Zoom In
			zoomOut--;
		}
		if(Input.GetKeyUp(KeyCode.E)){ //Change Camera
			changeCamera(-1);
		}
		if(Input.GetKeyUp(KeyCode.G)){ //Camera Lock
			if(cam_lock){
				cam_lock = false;
				PlayerPrefs.SetInt("cam_lock", -1);
				cam_lock_img.texture = Resources.Load("Texture/cam_lock_off") as Texture;
			}else{
				cam_lock = true;
				PlayerPrefs.SetInt("cam_lock", 1);
				PlayerPrefs.SetInt("cam_type", cam_type); // Start reads it back while locked
				cam_lock_img.texture = Resources.Load("Texture/cam_lock_on") as Texture;
			}
		}
		if(Input.GetKey(KeyCode.K) && zoomOut < 34){ //Zoom Out
			zoomOut++;
		}
		// Pressing A engages the clutch at full. When the clutch was at 0, it first uses 0.9 to
		// apply a launch kick: AngularVelocity.x drops 0.9 × 4.3 = 3.87 and spin_angle is drawn
		// between -7 and 8.
		if(Input.GetKeyDown(KeyCode.A)){ //Clutch
			if(!touch_for_pit_cancelled){
				touch_for_pit_cancelled = true;
				pit_text_bg.enabled = false;
				pit_text.enabled = false;
			}
			if(racers[playerIndex].control_enabled){
				racers[playerIndex].clutch = true;
				if(racers[playerIndex].clutch_amt == 0){
					racers[playerIndex].clutch_amt = .9f;
					racers[playerIndex].spin_angle = UnityEngine.Random.value * 15 - 7;
					racers[playerIndex].AngularVelocity.x -= (racers[playerIndex].clutch_amt * 4.3f);
				}
				racers[playerIndex].clutch_amt = 1;
			}
		}
		// Holding L bleeds accel_amt by 0.1 per call; on the press frame the block above has
		// already set it to 0.
		if(Input.GetKey(KeyCode.L) && racers[playerIndex].control_enabled){
			if(racers[playerIndex].accel_amt > 0){
				racers[playerIndex].accel_amt -= 0.1f;
			}
		}
		// Setting clutch_amt to 0 rearms the launch kick in the clutch handler.
		if(Input.GetKeyDown(KeyCode.Z) && racers[playerIndex].control_enabled){ //Idle
			racers[playerIndex].do_idle=true;
			racers[playerIndex].clutch = false;
			racers[playerIndex].clutch_amt = 0;
		}
		// Holding M ramps accel_amt by 0.1 per call while it is below 1, so it can end just above
		// 1. ThrottlePosition becomes totalForce × accel_amt; for example, 0.5 gives half of
		// totalForce.
		if(Input.GetKey(KeyCode.M) && racers[playerIndex].control_enabled){ //Rev
			racers[playerIndex].do_idle = false;
			if(racers[playerIndex].accel_amt < 1){
				racers[playerIndex].accel_amt += 0.1f;
				racers[playerIndex].ThrottlePosition=totalForce * racers[playerIndex].accel_amt;
				racers[playerIndex].gas = true;
			}
		}
		if(Input.GetKeyUp(KeyCode.T)){ //Leave Race
			if(net_race){
				LeaveNetRace();
			}else{
				// Leaving counts only once a result exists. A win records the previous round as
				// best, pays the prize after the final and recalculates results. A loss pays out
				// for that round and closes the race. A repair result is paid first, as its tap does.
				if(result_calculated){
					if(show_repair && !practice) PayRepair();
					if(myDriverWon == 1){
						// Example: a win in round 3 records best round 2 and pays
						// CalculatePayout(3); a loss in round 2 pays CalculatePayout(1).
						my_best_round = round - 1;
						if(round == 3){
							CalculatePayout(3);
						}
						load_first_bracket = true;
						CalculateRaceResults();
						LeaveRace();
					}else{
						CalculatePayout(round - 1);
						my_best_round = round - 1;
						FinishRace();
						race_over = true;
						show_bracket = false;
						load_first_bracket = true;
						LeaveRace();
					}
				}
			}
		}

		if(Input.GetKey(KeyCode.LeftArrow)){ //Steer Left
			tilt.x = -.4f;
			racers[playerIndex].steered = .2f *  (tilt.x / .2f);
		}else if(Input.GetKey(KeyCode.RightArrow)){ //Steer Right
			tilt.x = .4f;
			racers[playerIndex].steered = .2f *  (tilt.x / .2f);
		}

		// The spin range narrows as diff_part_benefit and tire_temp rise. With both at 0 it is
		// Random × 20 − 5, from -5 to 15; with tire_temp at 1 the spin is 0. The pitch kick is
		// clutch_amt × 0.3 plus clutch_part_benefit.
		if(Input.GetKeyDown(KeyCode.N) && racers[playerIndex].nitrous_bought && racers[playerIndex].nitrous_amount > 0){ //Nitrous
			racers[playerIndex].doing_nitrous = true;
			racers[playerIndex].spin_angle = UnityEngine.Random.value * ((20 - racers[playerIndex].diff_part_benefit) * (1-racers[playerIndex].tire_temp)) - ((10-racers[playerIndex].diff_part_benefit/2) * ((1-racers[playerIndex].tire_temp)/2));
			racers[playerIndex].AngularVelocity.x -= ((racers[playerIndex].clutch_amt * .3f) + racers[playerIndex].clutch_part_benefit);
		}
		// Nitrous starts and stops on the N key only when nitrous has been bought.
		if(Input.GetKeyUp(KeyCode.N) && racers[playerIndex].nitrous_bought){ //Nitrous Up
			racers[playerIndex].doing_nitrous = false;
		}
		// A shift is requested only in manual mode.
		if(Input.GetKeyUp(KeyCode.S) && !racers[playerIndex].automatic){ //Shift
			racers[playerIndex].shift = true;
		}
		if(Input.GetKeyUp(KeyCode.I) && net_race){ //Net Race Leave
			LeaveNetRace();
		}
	}

	/// <summary>
	/// The peer is told "done" and the socket is closed inside a try whose errors are dropped, so
	/// the lobby reset below still runs. playnet is cleared only if both calls succeed.
	/// </summary>
	void LeaveNetRace(){
		if(racers[playerIndex].crashed){
			racers[playerIndex].run_crash = false;
		}
		racers[0].running=false;
		racers[1].running=false;
		
		racers[0].Hide();
		racers[1].Hide();
		racers[playerIndex].SetDamage();
		try{
			playnet.send("done");
			playnet.closeSocket();
			playnet = null;
		}catch{}
		accepting_accepted_challenge = false;
		DisableNet();
		load_net_first = true;
		// When net_race_id equals net_id, row 3 of the lobby resets to its sending state;
		// otherwise the accepted challenge's row shows RACE again.
		if(net_race_id == net_id){
			net_game_rx[3] = false;
			net_challenge.text = "SENDING CHALLENGE";
			net_game_go[3].text = "STOP";
			net_game_go_bg[3].text = "STOP";			
			net_game_et_bg[3].text = "";
			net_game_et[3].text = "";
			net_game_img[3].enabled = false;
		}else{
			net_game_go[accepting_challenge_number].text = "RACE";
			net_game_go_bg[accepting_challenge_number].text = "RACE";
			accepting_challenge = false;
		}
		
		// Stores the nitrous left so it carries over; ChangeState receives the current state as
		// the source.
		PlayerPrefs.SetFloat("nitrous_amount",racers[playerIndex].nitrous_amount);
		ChangeState(state,GAME_NET);
	}

	/// <summary>
	/// Same teardown as LeaveNetRace without any network step, and it returns to the bracket.
	/// </summary>
	void LeaveRace(){
		if(racers[playerIndex].crashed){
			racers[playerIndex].run_crash = false;
		}
		racers[0].running=false;
		racers[1].running=false;
		
		racers[0].Hide();
		racers[1].Hide();

		racers[playerIndex].SetDamage();
		
		PlayerPrefs.SetFloat("nitrous_amount",racers[playerIndex].nitrous_amount);
		ChangeState(state,GAME_BRACKET);
	}

	/// <summary>
	/// Bracket keys. Y moves one step per press: it closes the payout popup, then shows season
	/// standings, then returns to the season if it is not over, then shows the season-over screen,
	/// then starts a new season.
	/// </summary>
	void DoKeyStroke_Bracket(){
		if(Input.GetKeyUp(KeyCode.P)){ //Go to Pit
			ChangeState(state,GAME_PIT);
		}
		if(Input.GetKeyDown(KeyCode.L)){ //Go to Race
			GoToHeat();
			ChangeState(state,GAME_PLAY);
		}
		if(Input.GetKeyUp(KeyCode.Y)){ //Finished with Bracket
			if(payout_popup_on){
				payout_popup_on = false;
				load_first_bracket = true;
				DisablePayout();
			}else if(!showing_season_standings){ //Show Season Standings
				showing_season_standings = true;
				SetStandingsLeaders(1);
			}else if(!season_over){ //Go back to Season
				ChangeState(state,GAME_SEASON);
			}else if(!showing_season_over){ //Show Season Over
				showing_season_over = true;
				DisableBracket();
				DisableStandings();
				SetSeasonEndInfo();
				EnableSeasonOver();
				// The sponsor's tournament pay is added only when sponsor_level is 0 or more. The
				// total is queued in money_to_add and season_winnings is zeroed.
				if(sponsor_level > -1){
					season_winnings += sponsor_tournament_pay[sponsor_level];
				}
				money_add = true;
				money_to_add += season_winnings;
				season_winnings = 0;
			}else{ //Create New Season
				showing_season_over = false;
				ResetSeason();
				NewSeason();
				// The sponsor tease takes priority over the sponsor plate; the S key on the main
				// screen dismisses either one.
				if(show_sponsors_are_interested){
					sponsor_tease_go.SetActive(true);
				}else if(show_sponsor_achieved){
					sponsor_plate_go.SetActive(true);
				}
				ChangeState(state,GAME_MAIN);
			}
		}

		// D and F scroll while held, 10 units per call scaled through calcX.
		if(Input.GetKey(KeyCode.D)){ //Scroll Left
			BracketScroll(calcX(-10));
		}
		if(Input.GetKey(KeyCode.F)){ //Scroll Right
			BracketScroll(calcX(10));
		}
	}

	/// <summary>
	/// Clears 8 race slots of points for both rows and their ETs, sets 9 records and trophies to
	/// -1, and returns 9 trophy images to their starting y at z 0. The points, ETs, records,
	/// next_race and season_number are saved to PlayerPrefs; season_number is saved unchanged.
	/// </summary>
	public void ResetSeason(){ //Reset Seasons
		season_trophy_to_move = 0;
		PlayerPrefs.SetInt("season_number",season_number);
		next_race = 0;
		PlayerPrefs.SetInt("next_race",next_race);
		for(int i=0;i<8;i++){
			race_points[0][i] = 0;
			race_points[1][i] = 0;
			plr_et[i] = "";
			PlayerPrefs.SetInt("pET["+i+"]",0);
			PlayerPrefs.SetInt("race_points[0]["+i+"]",0);
			PlayerPrefs.SetInt("race_points[1]["+i+"]",0);
		}
		for(int i=0;i<9;i++){
			my_race_record[i] = -1;
			PlayerPrefs.SetInt ("my_race_record[" + i + "]", -1);
			trophy[i] = -1;
		}
		for(int i=0;i<9;i++){
			season_tournament_trophy_img[i].transform.position = new Vector3(season_tournament_trophy_img[i].transform.position.x, season_tournament_trophy_y_start[i],0);
		}
		SetSeasonInfo();
	}

	/// <summary>
	/// Multiplies by 1 + 9 × level / 3: level 0 gives ×1, 1 gives ×4, 2 gives ×7 and 3 gives ×10.
	/// For example, 500 at level 2 gives 3500. Negative amounts scale the same way, and the int
	/// cast truncates toward zero.
	/// </summary>
	int AdjustMoneyAmtToLevel(int x){
		return (int)((float)x * (1 + (9 * ((float)competition_level / 3.0f))));
	}

	/// <summary>
	/// Season keys. O cycles competition_level through 0 to 3, stores it and starts a fresh season.
	/// </summary>
	void DoKeyStroke_Season(){
		if(Input.GetKeyUp(KeyCode.O)){
			competition_level += 1;
			if(competition_level > 3){
				competition_level = 0;
			}
			competition_text.text = "SKILL: " + skill_level_string[competition_level];
			competition_text_bg.text = "SKILL: " + skill_level_string[competition_level];
			PlayerPrefs.SetInt("competition",competition_level);
			ResetSeason();
			NewSeason();
		}
		if(Input.GetKeyUp(KeyCode.R)){ //Reset Season
			ResetSeason();
			NewSeason();
		}
		if(Input.GetKeyUp(KeyCode.R)){
			ResetSeason();
			NewSeason();
		}
		// The entry fee is taken through the money_to_add queue, scaled by skill level, and entry
		// requires money to cover it first.
		if(Input.GetKeyUp(KeyCode.L) && money >= AdjustMoneyAmtToLevel(season_tournament_fee[league][next_race])){ //Start Tournament, when the money covers the fee
			CreateTournament();
			money_add = true;
			money_to_add += AdjustMoneyAmtToLevel(-(season_tournament_fee[league][next_race]));
			ChangeState(state,GAME_BRACKET);
		}
		if(Input.GetKeyUp(KeyCode.S)){ //Go to Shop
			ChangeState(state,GAME_SHOP);
		}
		if(Input.GetKeyUp(KeyCode.M)){ //Go to Home Page
			ChangeState(state,GAME_MAIN);
		}
		if(Input.GetKeyUp(KeyCode.D)){ //View Garage
			ChangeState(state,GAME_SHOWROOM);
		}
		// U and F both open the standings in the bracket screen, with race_over set and
		// show_bracket off.
		if(Input.GetKeyUp(KeyCode.U)){ //View Standings
			checking_standings = true;
			BuildStandingsArray(false);
			show_bracket = false;
			race_over = true;
			showing_season_standings = false;
			ChangeState(state,GAME_BRACKET);
		}
		if(Input.GetKeyUp(KeyCode.F)){ //View Standings
			checking_standings = true;
			BuildStandingsArray(false);
			show_bracket = false;
			race_over = true;
			showing_season_standings = false;
			ChangeState(state,GAME_BRACKET);
		}
		if(Input.GetKeyUp(KeyCode.P)){ //Practice
			GoToPractice();
			ChangeState(state,GAME_PLAY);
		}
	}

	/// <summary>
	/// Pit keys. P returns to practice when the pit was entered from practice, and otherwise goes
	/// to the next heat.
	/// </summary>
	void DoKeyStroke_Pit(){
		if(Input.GetKeyUp(KeyCode.P)){ //Exit Shop
			print ("in_pit_from_practice="+in_pit_from_practice);
			if(in_pit_from_practice){
				in_pit_from_practice = false; 
				ChangeState(GAME_PIT,GAME_PLAY);
			}else{
				GoToHeat(); 
				ChangeState(state,GAME_PLAY);
			}
		}
		// Repairs wait until repair_timer is 0 or less, and each successful repair sets it to 0.5;
		// coming from practice skips the wait. updateRepair takes 0 to 3 for engine, diff,
		// radiator and body, and a click plays when it refuses.
		if(repair_timer <= 0 || in_pit_from_practice){
			if(Input.GetKeyDown(KeyCode.E)){
				if(racers[playerIndex].updateRepair(0)){ //Update Engine
					UpdatePitNeedles();
					audio.PlayOneShot(wrench);
					repair_timer = .5f;
				}else{
					audio.PlayOneShot(click);
				}
			}
			if(Input.GetKeyDown(KeyCode.D)){
				if(racers[playerIndex].updateRepair(1)){ //Update Diff
					UpdatePitNeedles();
					audio.PlayOneShot(wrench);
					repair_timer = .5f;
				}else{
					audio.PlayOneShot(click);
				}
			}
			if(Input.GetKeyDown(KeyCode.R)){
				if(racers[playerIndex].updateRepair(2)){ //Update Radiator
					UpdatePitNeedles();
					audio.PlayOneShot(wrench);
					repair_timer = .5f;
				}else{
					audio.PlayOneShot(click);
				}
			}
			if(Input.GetKeyDown(KeyCode.F)){
				if(racers[playerIndex].updateRepair(3)){ //Update Body
					UpdatePitNeedles();
					audio.PlayOneShot(wrench);
					repair_timer = .5f;
				}else{
					audio.PlayOneShot(click);
				}
			}
			if(Input.GetKeyDown(KeyCode.T)){
				// Nitrous refills only when the NOS part is bought and the tank is below 1. It
				// costs 100, or all remaining money when that is 100 or less; for example, money
				// of 60 is charged 60.
				if(racers[playerIndex].part_bought[PLib.GP_NOS[0]][PLib.GP_NOS[1]] == 1 && racers[playerIndex].nitrous_amount < 1){ //Fill Nitrous
					filling_nitrous = true;
					audio.PlayOneShot(nitro_fill);
					if(money > 100){
						money_add = true;
						money_to_add += -100;
					}else{
						money_add = true;
						money_to_add += -(money);
					}
				}else{
					audio.PlayOneShot(click);
				}
			}
			// M and L mount alternate tire types 0 and 1 when stocked. A tire is used up only when
			// the current condition is below 1, so remounting on fresh tires costs nothing. The
			// type and a condition of 1 are saved per class and dragster.
			if(Input.GetKeyDown(KeyCode.M)){ //Mount Alt Tire 1
				if(tire_amount[pit_tire_alt_type[0]] > 0){
					if(racers[playerIndex].tire_condition < 1){
						tire_amount[pit_tire_alt_type[0]] -= 1;
					}
					PlayerPrefs.SetInt("tire_type[" + MyClass + "][" + MyDragsterIndex + "]", pit_tire_alt_type[0]);
					PlayerPrefs.SetFloat("tire_condition[" + MyClass + "][" + MyDragsterIndex + "]", 1.0f);
					racers[playerIndex].t_type = pit_tire_alt_type[0];
					racers[playerIndex].tire_condition = 1.0f;
					UpdatePitTires();
					UpdatePitNeedles();
				}
			}
			if(Input.GetKeyDown(KeyCode.L)){ //Mount Alt Tire 2
				if(tire_amount[pit_tire_alt_type[1]] > 0){
					if(racers[playerIndex].tire_condition < 1){
						tire_amount[pit_tire_alt_type[1]] -= 1;
					}
					PlayerPrefs.SetInt("tire_type[" + MyClass + "][" + MyDragsterIndex + "]", pit_tire_alt_type[1]);
					PlayerPrefs.SetFloat("tire_condition[" + MyClass + "][" + MyDragsterIndex + "]", 1.0f);
					racers[playerIndex].tire_condition = 1.0f;
					racers[playerIndex].t_type = pit_tire_alt_type[1];
					UpdatePitTires();
					UpdatePitNeedles();
				}
			}
			// K renews the current tire type on the same stock rule, and only the condition is
			// saved.
			if(Input.GetKeyDown(KeyCode.K) && tire_amount[(racers[playerIndex].t_type)] > 0){ //Mount Tire Condition
				if(racers[playerIndex].tire_condition < 1){
					tire_amount[(racers[playerIndex].t_type)] -= 1;
				}
				PlayerPrefs.SetFloat("tire_condition[" + MyClass + "][" + MyDragsterIndex + "]", 1.0f);
				racers[playerIndex].tire_condition = 1.0f;
				UpdatePitTires();
				UpdatePitNeedles();
			}
		}
	}

	/// <summary>
	/// Settings toggles are stored as 1 or -1: S switches steering, A switches automatic, and D
	/// returns to the main screen.
	/// </summary>
	void DoKeyStroke_Settings(){
		if(Input.GetKeyUp(KeyCode.S)){
			if(racers[playerIndex].steering){
				PlayerPrefs.SetInt("steer", -1);
				racers[playerIndex].steering = false;
				settings_steer.text = "OFF";
			}else{
				PlayerPrefs.SetInt("steer", 1);
				racers[playerIndex].steering = true;
				settings_steer.text = "ON";
			}
		}
		if(Input.GetKeyUp(KeyCode.A)){
			if(racers[playerIndex].automatic){
				PlayerPrefs.SetInt("automatic", -1);
				racers[playerIndex].automatic = false;
				settings_shift.text = "MANUAL";
			}else{
				PlayerPrefs.SetInt("automatic", 1);
				racers[playerIndex].automatic = true;
				settings_shift.text = "AUTO";
			}
		}
		if(Input.GetKeyUp(KeyCode.D)){
			ChangeState(state,GAME_MAIN);
		}
	}

	void DoKeyStroke_Main(){
		if(Input.GetKeyUp (KeyCode.I)) {
			quality++;
			if (quality > 5) {
				quality = 0;
			}
			QualitySettings.SetQualityLevel (quality, true);
			PlayerPrefs.SetInt ("quality", quality);
			quality_level.text = quality_level_string[quality];
		}
		// S dismisses the sponsor tease, or else claims the signing bonus at
		// sponsor_sign_bonus[sponsor_level]. Its PlayerPrefs key is deleted either way, so it does
		// not show again.
		if(Input.GetKeyUp(KeyCode.S)){
			if(show_sponsors_are_interested){
				sponsor_tease_go.SetActive(false);
				show_sponsors_are_interested = false;
				PlayerPrefs.DeleteKey("show_sponsors_are_interested");
			}else if(show_sponsor_achieved){
				sponsor_plate_go.SetActive(false);
				money_add = true;
				money_to_add += sponsor_sign_bonus[sponsor_level];
				show_sponsor_achieved = false;
				PlayerPrefs.DeleteKey("show_sponsor_achieved");
			}
		}
		if(Input.GetKeyUp(KeyCode.E)){
			ChangeState(state,GAME_SEASON);
		}
		if(Input.GetKeyUp(KeyCode.D)){
			ChangeState(state,GAME_SHOP);
		}
		if(Input.GetKeyUp(KeyCode.C)){
			ChangeState(state,GAME_SHOWROOM);
		}
		if(Input.GetKeyUp(KeyCode.R)){ //Net Race Setup
			my_fb_id = "1001000100";
			ChangeState(state,GAME_NET);
		}
		if(Input.GetKeyUp(KeyCode.F)){ //BUY ATM
			BuyProductID("atm");
		}
		if(Input.GetKeyUp (KeyCode.V)) {
			ChangeState(state,GAME_SETTING);
		}
		if(Input.GetKeyUp (KeyCode.B)) {
			DoStandings();
			slide_rank = true;
		}
		// Q, A and Z mirror the settings toggles and also update the short labels on the main
		// screen. The tree type is stored as 0 or 1, while steer and automatic use -1 or 1.
		if (Input.GetKeyUp (KeyCode.Q)) {
			if (racers[playerIndex].steering) {
				PlayerPrefs.SetInt ("steer", -1);
				racers[playerIndex].steering = false;
				settings_steer.text = "OFF";
				main_setting_text[0].text = "OFF";
				main_setting_text_bg[0].text = "OFF";
			} else {
				PlayerPrefs.SetInt ("steer", 1);
				racers[playerIndex].steering = true;
				settings_steer.text = "ON";
				main_setting_text[0].text = "ON";
				main_setting_text_bg[0].text = "ON";
			}
		}
		if (Input.GetKeyUp (KeyCode.A)) {
			if (racers [playerIndex].automatic) {
				PlayerPrefs.SetInt ("automatic", -1);
				racers [playerIndex].automatic = false;
				settings_shift.text = "MANUAL";
				main_setting_text[1].text = "MAN";
				main_setting_text_bg[1].text = "MAN";
			} else {
				PlayerPrefs.SetInt ("automatic", 1);
				racers [playerIndex].automatic = true;
				settings_shift.text = "AUTO";
				main_setting_text[1].text = "AUT";
				main_setting_text_bg[1].text = "AUT";
			}
		}
		if (Input.GetKeyUp (KeyCode.Z)) {
			if (pro_tree) {
				PlayerPrefs.SetInt ("tree_type", 0);
				pro_tree = false;
				settings_tree.text = "STANDARD";
				main_setting_text[2].text = "STD";
				main_setting_text_bg[2].text = "STD";
			} else {
				PlayerPrefs.SetInt ("tree_type", 1);
				pro_tree = true;
				settings_tree.text = "PRO";
				main_setting_text[2].text = "PRO";
				main_setting_text_bg[2].text = "PRO";
			}
		}
	}
}
