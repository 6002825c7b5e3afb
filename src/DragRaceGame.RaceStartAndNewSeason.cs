using UnityEngine;
using UnityEngine.Purchasing;
using System;
using System.Threading;
#if UNITY_STORE
using UnityEngine.Store;
#endif
#if UNITY_PURCHASING
using UnityEngine.Purchasing;
#endif
public partial class DragRaceGame : MonoBehaviour, IStoreListener
{
	private void StartRace()
	{
		if (tutorial_show == true)
		{
			tutorial_run = true;
			tutorial_step = 0;
			tutorial_gas.enabled = true;
			tutorial_clutch.enabled = true;
			tutorial_gas_pedal.enabled = true;
			tutorial_clutch_pedal.enabled = true;
			tutorial_stop.enabled = true;
			tutorial_stop.transform.position = new Vector3 (Screen.width * 0.5f, Screen.height * 0.5f, 0.0f);
		}
		print("startrace");
		did_a_level_up = false;
		triggered_slide_result = false;
		slide_results = false;
		results_scroll_x = results_scroll_x_loc;
		race_over_rt.anchoredPosition = new Vector2(results_scroll_x, race_over_rt.anchoredPosition.y);
		results_scroll_target = results_scroll_target_loc;
		results_scroll_x = results_scroll_x_loc;
		
		shift_bubble_text.enabled = false;
		shift_bubble.enabled = false;
		if (practice == true)
		{
			pit_text_bg.enabled = true;
			pit_text.enabled = true;
			touch_for_pit_cancelled = false;
			playerIndex = UnityEngine.Random.Range(0, 2);
			if (playerIndex == 0) {
				opponentIndex2 = 1;
			} else {
				opponentIndex2 = 0;
			}
			racers[playerIndex].DragsterClass = MyClass;
			racers[playerIndex].DragsterIndex = MyDragsterIndex;
			racers[playerIndex].practice = true;
			rt_set[0] = false;
			rt_set[1] = false;
			
			racers[playerIndex].SetDragster(0);
			racers[playerIndex].running = true;
			racers[playerIndex].Show();
			
			racers[opponentIndex2].Hide();
		}
		else
		{
			pit_text_bg.enabled = false;
			pit_text.enabled = false;
			touch_for_pit_cancelled = true;
			playerIndex = myD_to_set_in_goToRace;
			opponentIndex2 = opD_to_set_in_goToRace;
			racers[playerIndex].DragsterClass = MyClass;
			racers[playerIndex].DragsterIndex = MyDragsterIndex;
			racers[playerIndex].practice = false;
			racers[opponentIndex2].practice = false;
			rt_set[0] = false;
			rt_set[1] = false;
			if(net_race == true) {
				racers[playerIndex].lane = myD_to_set_in_goToRace;
				racers[playerIndex].net_drs = false;
				racers[opponentIndex2].lane = opD_to_set_in_goToRace;
				racers[opponentIndex2].net_drs = true;
				racers[opponentIndex2].DragsterClass = net_game_op_dC;
				racers[opponentIndex2].DragsterIndex = net_game_op_dI;
				racers[playerIndex].SetDragster(0);
				racers[opponentIndex2].SetDragster(1);
				racers[playerIndex].running = true;
				racers[opponentIndex2].running = true;
				racers[playerIndex].Show();
				racers[opponentIndex2].Show();
				pro_tree = false;
				racers[playerIndex].steering = true;
				racers[playerIndex].automatic = false;
			}
			else {
				racers[playerIndex].net_drs = false;
				racers[opponentIndex2].net_drs = false;
				racers[opponentIndex2].DragsterClass = plr_ride_class[my_opponent];
				racers[opponentIndex2].DragsterIndex = plr_ride_index[my_opponent];
				racers[playerIndex].manual_m_type = false;
				racers[playerIndex].SetDragster(0);
				
				racers[opponentIndex2].manual_m_type = true;
				racers[opponentIndex2].m_type = racers[playerIndex].m_type;
				racers[opponentIndex2].SetDragster(1);
				racers[playerIndex].running = true;
				racers[opponentIndex2].running = true;
				racers[playerIndex].Show();
				racers[opponentIndex2].Show();
				
				Array.Copy(racers[playerIndex].hp_map, racers[opponentIndex2].hp_map, racers[playerIndex].hp_map.Length);
				
				for (int c = 0; c < racers[opponentIndex2].hp_map.Length; c++) {
					racers[opponentIndex2].hp_map[c] *= plr_hp_mult[my_opponent];
				}
				
				if(plr_nitrous[my_opponent] == 0) {
					racers[opponentIndex2].nitrous_bought = false;
				}
				else {
					racers[opponentIndex2].nitrous_bought = true;
					racers[opponentIndex2].nitrous_amount = UnityEngine.Random.value;
					nitrous_wait = UnityEngine.Random.value * 2.0f;
				}
				
				racers[opponentIndex2].transmission_part_benefit = racers[playerIndex].transmission_part_benefit;
				racers[opponentIndex2].clutch_part_benefit = racers[playerIndex].clutch_part_benefit;
				racers[opponentIndex2].diff_part_benefit = racers[playerIndex].diff_part_benefit;
				
				location_img.texture = Resources.Load("Texture/Tournaments/"+season_img_string[league][next_race]) as Texture;
				location_text.text = season_tournament_locations[league][next_race];
				location_text_bg.text = season_tournament_locations[league][next_race];
			}
		}
	
		tire_overlay.texture = Resources.Load("Texture/Parts/"+TLib.tire_texture_string[racers[playerIndex].t_type]) as Texture;

		SetTimeOfDay();
		
		GUIResultOff();
		
		do_practice_bonus = false;
		practice_bonus = 0;
		if(practice == true) {
			if(playerIndex == 0) {
				lane1_speed_bg_text.enabled = false;
				lane1_speed_text.enabled = false;
				lane2_speed_bg_text.enabled = true;
				lane2_speed_text.enabled = true;
				indicator_dr[0].enabled = true;
				indicator_dr[1].enabled = false;
				lane1_rt_bg_text.enabled = false;
				lane1_rt_text.enabled = false;
				lane1_et_text.enabled = false;
				lane1_et_bg_text.enabled = false;
				lane2_rt_bg_text.enabled = true;
				lane2_rt_text.enabled = true;
				lane2_et_text.enabled = true;
				lane2_et_bg_text.enabled = true;
			}
			else {
				lane1_speed_bg_text.enabled = true;
				lane1_speed_text.enabled = true;
				lane2_speed_bg_text.enabled = false;
				lane2_speed_text.enabled = false;
				indicator_dr[1].enabled = true;
				indicator_dr[0].enabled = false;
				lane1_rt_bg_text.enabled = true;
				lane1_rt_text.enabled = true;
				lane1_et_text.enabled = true;
				lane1_et_bg_text.enabled = true;
				lane2_rt_bg_text.enabled = false;
				lane2_rt_text.enabled = false;
				lane2_et_text.enabled = false;
				lane2_et_bg_text.enabled = false;
			}
		}
		else {
			lane1_speed_bg_text.enabled = true;
			lane1_speed_text.enabled = true;
			lane2_speed_bg_text.enabled = true;
			lane2_speed_text.enabled = true;
			indicator_dr[1].enabled = true;
			indicator_dr[0].enabled = true;
			lane1_rt_bg_text.enabled = true;
			lane1_rt_text.enabled = true;
			lane1_et_text.enabled = true;
			lane1_et_bg_text.enabled = true;
			lane2_rt_bg_text.enabled = true;
			lane2_rt_text.enabled = true;
			lane2_et_text.enabled = true;
			lane2_et_bg_text.enabled = true;
		}
		
		lane1_speed_bg_text.text = "BURNOUT";
		lane1_speed_text.text = "BURNOUT";
		lane2_speed_bg_text.text = "BURNOUT";
		lane2_speed_text.text = "BURNOUT";
		
		if(racers[playerIndex].best_et == 10000.0f) {
			best_et_bg.enabled = false;
			best_et.enabled = false;
		}
		else {
			int seconds = (int)racers[playerIndex].best_et;
			int thousandths = (int)((racers[playerIndex].best_et - seconds) * 1000);
			if(thousandths < 10) {
				substring = "00"+thousandths;
			}
			else if(thousandths < 100) {
				substring = "0"+thousandths;
			}
			else {
				substring = ""+thousandths;
			}
			best_et_bg.enabled = true;
			best_et.enabled = true;
			best_et_bg.text = "BEST ET:"+seconds+"."+substring;
			best_et.text = best_et_bg.text;
		}
		
		racers[0].reset();
		racers[1].reset();
		opponent_drop_clutch = false;
		created_finish_go = false;
		if(net_race == true) {
			changeCamera(1);
		}
		else if(cam_lock == false) {
			changeCamera(UnityEngine.Random.Range(0, 3));
		}
		else {
			changeCamera(cam_type);
		}
		track_piece_v = new Vector3(0.0f, 0.0f, TRACK_START_Z);
		track_piece_last = TRACK_PIECE_LAST_START;
		car_pos_z_boundary = 12;
		ResetVariables();
		next_track_piece_to_move = 0;
		
		if(racers[playerIndex].automatic == false) {
			shift_button.enabled = true;
		}
		else {
			shift_button.enabled = false;
		}
		if(racers[playerIndex].nitrous_bought == true) {
			nitrous_button.enabled = true;
		}
		else {
			nitrous_button.enabled = false;
		}
	}
	
	private void ResetVariables()
	{
		cam_eye = new Vector3(0.0f, 0.0f, 0.0f);

		result_calculated = false;
		created_finish_go = false;
		drag_start_wait = 2.0f;
		tree_timer_started = false;
		tree_timer = 3.0f;
		dr_both_at_start = false;
		show_foul_start[0] = false;
		show_foul_start[1] = false;
		show_result = false;
		drag_started = false;
		drag_done = false;
		christmas_tree_counter = -1.0f;
		christmas_tree_light = -1;
		tree_light_on = -1;
		tree_overlay.enabled = false;
		for (int i = 0; i < 4; i++) {
			tree_overlay_light[i].enabled = false;
		}
		tree_overlay_red[0].enabled = false;
		tree_overlay_red[1].enabled = false;
		start_reaction_timer = false;
		start_opD_reaction_timer = false;
		nitrous_button.enabled = false;
		shift_button.enabled = false;
		try
		{
			for (int i = 0; i < 2; i++) {
				for (int j = 0; j < 2; j++) {
					for (int k = 0; k < 2; k++) {
						tree_bulb_small_mr [i] [j] [k].material.SetTextureOffset ("_MainTex", new Vector2 (0.5f, 0.0f));
					}
					for (int k = 0; k < 5; k++) {
						tree_bulb_big_mr[i][j][k].material.SetTextureOffset ("_MainTex", new Vector2 (0.5f, tree_y_textureOffset [k]));
					}
				}
			}
		}
		catch
		{
		}
	}
	
	private void GUIResultOn()
	{
	}

	private void GUIResultOff()
	{
		lane1_et_bg_text.text = string.Empty;
		lane1_et_text.text = string.Empty;
		lane2_et_bg_text.text = string.Empty;
		lane2_et_text.text = string.Empty;
		lane1_rt_bg_text.text = string.Empty;
		lane1_rt_text.text = string.Empty;
		lane2_rt_bg_text.text = string.Empty;
		lane2_rt_text.text = string.Empty;
		lane1_speed_bg_text.text = string.Empty;
		lane1_speed_text.text = string.Empty;
		lane2_speed_bg_text.text = string.Empty;
		lane2_speed_text.text = string.Empty;
		best_et_bg.text = string.Empty;
		best_et.text = string.Empty;
	}
	
	private void CheckToFireRaceFinished()
	{
		if (hold_for_reset < 0.0f) {
			if (result_calculated == false) {
				start_reaction_timer = false;
				GUIResultOn();

				if(racers[playerIndex].crashed == false) {
					slide_results = true;
				}
				else {
					triggered_slide_result = true;
				}
				show_result = true;
				result_calculated = true;
				
				if(practice == true) {
					if(racers[playerIndex].crashed == true || racers[playerIndex].foulStart == true) {
						lane1_race_over_et.text = "No bonus";
					}
					else {
						do_practice_bonus = true;
						practice_bonus = (int)(1500.0f - (racers[playerIndex].time * 100.0f));
						if(practice_bonus < 1) {
							do_practice_bonus = false;
							lane1_race_over_et.text = "No bonus";
						}
						else {
							lane1_race_over_et.text = "$"+practice_bonus;
						}
					}
					lane1_race_over_et.enabled = true;
					lane2_race_over_name.enabled = false;
					lane2_race_over_et.enabled = false;
					lane2_race_over_img.enabled = false;
					lane2_race_over_rt.enabled = false;
				}
				else if(net_race == true) {
					if (racers[playerIndex].foulStart == true) {
						if (racers[opponentIndex2].foulStart == true || racers[opponentIndex2].crashed == true){
							myDriverWon = 0;
						}
						else {
							myDriverWon = -1;
							lost++;
							payout_popup_on = true;
							do_payout = true;
						}
					}
					else if (racers[opponentIndex2].foulStart == true){
						myDriverWon = 1;
						won++;
					}
					else if (racers[playerIndex].crashed == true) {
						if (racers[opponentIndex2].foulStart == true || racers[opponentIndex2].crashed == true){
							myDriverWon = 0;
						}
						else {
							myDriverWon = -1;
							lost++;
							payout_popup_on = true;
							do_payout = true;
						}
					}
					else if (racers[opponentIndex2].crashed == true){
						myDriverWon = 1;
						won++;
					}
					else if (racers[playerIndex].time < racers[opponentIndex2].time){
						myDriverWon = 1;
						won++;
					}
					else if (racers[playerIndex].time > racers[opponentIndex2].time){
						myDriverWon = -1;
						lost++;
					}
					else {
						myDriverWon = 0;
					}
	
					PlayerPrefs.SetInt("won", won);
					PlayerPrefs.SetInt("lost", lost);
					pct = won + lost > 0 ? (float)won / (float)(won + lost) : 0;
					if (my_fb_id.Equals("null") == false) {
						Worker worker = new Worker();
						worker.worker_fb_id = my_fb_id;
						worker.worker_lost = lost;
						worker.worker_won = won;
						worker.worker_pct = pct;
						Thread thread = new Thread(new ThreadStart(worker.DoWork));
						thread.Start();
					}
					
					lane1_race_over_name.enabled = true;
					lane1_race_over_et.enabled = true;
					lane1_race_over_rt.enabled = false;
					lane1_race_over_img.enabled = true;
					lane2_race_over_name.enabled = true;
					lane2_race_over_et.enabled = true;
					lane2_race_over_rt.enabled = false;
					lane2_race_over_img.enabled = true;
					
					lane1_race_over_et.text = lane1_et_text.text;
					lane1_race_over_rt.text = lane1_rt_text.text;
					lane2_race_over_et.text = lane2_et_text.text;
					lane2_race_over_rt.text = lane2_rt_text.text;
					if(playerIndex == 0) {
						lane2_race_over_name.text = players[myIndex];
						lane1_race_over_name.text = opD_name;
					}
					else {
						lane1_race_over_name.text = players[myIndex];
						lane2_race_over_name.text = opD_name;
					}
					
					if (racers[playerIndex].foulStart == true) {
						if(playerIndex == 0) {
							lane2_race_over_et.text = "FOUL START";
							lane2_race_over_rt.text = string.Empty;
						}
						else {
							lane1_race_over_et.text = "FOUL START";
							lane1_race_over_rt.text = string.Empty;
						}
					}
					else {
						if (racers[playerIndex].crashed == true) {
							show_repair = true;
							if(racers[playerIndex].tires_failed == true) {
								if(playerIndex == 0) {
									lane2_race_over_et.text = "TIRES";
									lane2_race_over_rt.text = string.Empty;
								}
								else {
									lane1_race_over_et.text = "TIRES";
									lane1_race_over_rt.text = string.Empty;
								}
							}
							else {
								if(playerIndex == 0) {
									lane2_race_over_et.text = "FIX $" + racers[playerIndex].fix_cost;
									lane2_race_over_rt.text = string.Empty;
								}
								else {
									lane1_race_over_et.text = "FIX $" + racers[playerIndex].fix_cost;
									lane1_race_over_rt.text = string.Empty;
								}
							}
						}
					}
					
					if (racers[opponentIndex2].foulStart == true) {
						if(playerIndex == 0) {
							lane1_race_over_et.text = "FOUL START";
							lane1_race_over_rt.text = string.Empty;
						}
						else {
							lane2_race_over_et.text = "FOUL START";
							lane2_race_over_rt.text = string.Empty;
						}
					}
					else {
						if (racers[opponentIndex2].crashed == true) {
							if(playerIndex == 0) {
								lane1_race_over_et.text = "CRASHED";
								lane1_race_over_rt.text = string.Empty;
							}
							else {
								lane2_race_over_et.text = "CRASHED";
								lane2_race_over_rt.text = string.Empty;
							}
						}
					}
					
					if(racers[playerIndex].best == true) {
						PlayerPrefs.SetFloat("best_et["+MyClass+"]["+MyDragsterIndex+"]", racers[playerIndex].time);
						best_et_bg.enabled = true;
						best_et.enabled = true;
						best_et_bg.text = "NEW BEST";
						best_et.text = "NEW BEST";
					}
					
					if(myDriverWon == 1) {
						money_add = true;
						money_to_add += net_final_wager * 2;
					}
					else if(myDriverWon == 0) {
						money_add = true;
						money_to_add += net_final_wager;
					}
				}
				else {
					print("myD_time="+racers[playerIndex].time+" opD_time="+racers[opponentIndex2].time);
					
					if (racers[playerIndex].foulStart == true) {
						myDriverWon = -1;
						lost++;
						payout_popup_on = true;
						do_payout = true;
					}
					else if (racers[opponentIndex2].foulStart == true){
						myDriverWon = 1;
						won++;
					}
					else if (racers[playerIndex].crashed == true) {
						myDriverWon = -1;
						lost++;
						payout_popup_on = true;
						do_payout = true;
					}
					else if (racers[opponentIndex2].crashed == true){
						myDriverWon = 1;
						won++;
					}
					else if (racers[playerIndex].time < racers[opponentIndex2].time){
						myDriverWon = 1;
						won++;
					}
					else if (racers[playerIndex].time > racers[opponentIndex2].time){
						myDriverWon = -1;
						lost++;
					}
					
					PlayerPrefs.SetInt("won", won);
					PlayerPrefs.SetInt("lost", lost);
					pct = won + lost > 0 ? (float)won / (float)(won + lost) : 0;
					if (my_fb_id.Equals("null") == false) {
						Worker worker = new Worker();
						worker.worker_fb_id = my_fb_id;
						worker.worker_lost = lost;
						worker.worker_won = won;
						worker.worker_pct = pct;
						Thread thread = new Thread(new ThreadStart(worker.DoWork));
						thread.Start();
					}
					
					lane1_race_over_name.enabled = true;
					lane1_race_over_et.enabled = true;
					lane1_race_over_rt.enabled = true;
					lane1_race_over_img.enabled = true;
					lane2_race_over_name.enabled = true;
					lane2_race_over_et.enabled = true;
					lane2_race_over_rt.enabled = true;
					lane2_race_over_img.enabled = true;
					
					if (racers[playerIndex].foulStart == true) {
						if (myDriverWon == 1){
							if(playerIndex == 0) {
								lane2_race_over_name.text = players[myIndex];
							}
							else {
								lane1_race_over_name.text = players[myIndex];
							}
						}
						else {
							if(playerIndex == 0) {
								lane1_race_over_name.text = players[my_opponent];
							}
							else {
								lane2_race_over_name.text = players[my_opponent];
							}
						}
					}
					else {
						if (racers[playerIndex].crashed == true) {
							show_repair = true;
							if(racers[playerIndex].tires_failed == true) {
								if(playerIndex == 0) {
									lane2_race_over_et.text = "TIRES FAILED";
									lane2_race_over_rt.text = string.Empty;
								}
								else {
									lane1_race_over_et.text = "TIRES FAILED";
									lane1_race_over_rt.text = string.Empty;
								}
							}
							else {
								if(playerIndex == 0) {
									lane2_race_over_et.text = "FIX $" + racers[playerIndex].fix_cost;
									lane2_race_over_rt.text = string.Empty;
								}
								else {
									lane1_race_over_et.text = "FIX $" + racers[playerIndex].fix_cost;
									lane1_race_over_rt.text = string.Empty;
								}
							}
						}
						else {
							lane1_race_over_et.text = lane1_et_text.text;
							lane1_race_over_rt.text = lane1_rt_text.text;
							lane2_race_over_et.text = lane2_et_text.text;
							lane2_race_over_rt.text = lane2_rt_text.text;
						}
					}
					
					if(racers[playerIndex].best == true) {
						PlayerPrefs.SetFloat("best_et["+MyClass+"]["+MyDragsterIndex+"]", racers[playerIndex].time);
						best_et_bg.enabled = true;
						best_et.enabled = true;
						best_et_bg.text = "NEW BEST";
						best_et.text = "NEW BEST";
					}
				}
			}
		}
		else {
			hold_for_reset -= Time.deltaTime;
		}
	}
	
	public void NewSeason()
	{
		next_race = 0;
		for (int i = 0; i < 9; i++) {
			my_race_record[i] = -1;
			PlayerPrefs.SetInt("my_race_record["+i+"]", -1);
		}
		CreatePlayers(true);
		
		season_over = false;
		SetSeasonInfo();
	}

	public void CreatePlayers(bool new_seas)
	{
		if (new_seas == true) {
			comp = 0;
			plr_wheel_cool_rate[0] = 0.0004f;
			plr_wheel_cool_rate[1] = 0.0007f;
			plr_wheel_cool_rate[2] = 0.0004f;
			plr_wheel_cool_rate[3] = 0.0006f;
			plr_wheel_cool_rate[4] = 0.0008f;
			plr_wheel_cool_rate[5] = 0.0006f;
			plr_wheel_cool_rate[6] = 0.00075f;
			plr_wheel_cool_rate[7] = 0.0005f;
			plr_max_wheel_cool[0] = 0.99f;
			plr_max_wheel_cool[1] = 0.99f;
			plr_max_wheel_cool[2] = 0.99f;
			plr_max_wheel_cool[3] = 0.89f;
			plr_max_wheel_cool[4] = 0.99f;
			plr_max_wheel_cool[5] = 0.93f;
			plr_max_wheel_cool[6] = 0.95f;
			plr_max_wheel_cool[7] = 0.99f;
			for (int i = 0; i < 8; i++) {
				plr_clutch_drop[i] = 0.66f * UnityEngine.Random.value + 0.04f;
				PlayerPrefs.SetFloat("pCD["+i+"]", plr_clutch_drop[i]);
				if(season_number < 3) {
					plr_reaction[i] = UnityEngine.Random.value * 0.38f + (0.3f * (3.0f - season_number)) + 0.08f;
				}
				else {
					plr_reaction[i] = UnityEngine.Random.value * 0.78f + (0.06f - (competition_level / 100));
				}
				PlayerPrefs.SetFloat("pRT["+i+"]", plr_reaction[i]);
				plr_power[i] = (int)(racers[playerIndex].mass + (UnityEngine.Random.Range(0, 200 + difficulty[myIndex] + season_number) - 100 - (6.0f - competition_level * 2.0f) * UnityEngine.Random.Range(0, 80)));
				plr_hp_mult[i] = plr_power[i] / racers[playerIndex].mass;
				PlayerPrefs.SetFloat("pP["+i+"]", plr_power[i]);
				PlayerPrefs.SetFloat("pHP["+i+"]", plr_hp_mult[i]);
				print("creating plr_power["+i+"] = " + plr_power[i] + " plr_hp_mult [" + i + "] " + plr_hp_mult[i] + " plr_reaction [" + i + "] " + plr_reaction[i]);
				
				plr_wheel_cool_rate[i] = UnityEngine.Random.Range(0, 7) / 10000.0f + 0.0002f;
				PlayerPrefs.SetFloat("pWCR["+i+"]", plr_wheel_cool_rate[i]);
				plr_max_wheel_cool[i] = UnityEngine.Random.Range(0, 20) / 100.0f + 0.8f;
				PlayerPrefs.SetFloat("pMWC["+i+"]", plr_max_wheel_cool[i]);
				
				if(UnityEngine.Random.Range(0, 4) > competition_level) {
					plr_nitrous[i] = 1;
					PlayerPrefs.SetInt("pN["+i+"]", 1);
				}
				else {
					plr_nitrous[i] = 0;
					PlayerPrefs.SetInt("pN["+i+"]", 0);
				}
				plr_improve_amt[i] = plr_improve_amts[UnityEngine.Random.Range(0, 8)];
				PlayerPrefs.SetFloat("pIA["+i+"]", plr_improve_amt[i]);
				race_points[1][i] = 0;
				PlayerPrefs.SetInt("race_points[1]["+i+"]", race_points[1][i]);
				plr_steering_skill[i] = UnityEngine.Random.value * 0.15f;
				PlayerPrefs.SetFloat("pSS["+i+"]", plr_steering_skill[i]);
				
				int add = 0;
				if(MyClass > 11) {
					add = 12;
				}
				else if(MyClass > 8) {
					add = 9;
				}
				else if(MyClass > 5) {
					add = 6;
				}
				else if(MyClass > 2) {
					add = 3;
				}
				
				if(i < 3) {
					plr_ride_class[i] = 0 + add;
					plr_ride_index[i] = i;
				}
				else if(i < 6) {
					plr_ride_class[i] = 1 + add;
					plr_ride_index[i] = i - 3;
				}
				else {
					plr_ride_class[i] = 2 + add;
					plr_ride_index[i] = i - 6;
				}
				PlayerPrefs.SetInt("plrRC[" + i + "]", plr_ride_class[i]);
				PlayerPrefs.SetInt("plrRI[" + i + "]", plr_ride_index[i]);
				
				comp += (int)plr_hp_mult[i];
			}
		}
		else {
			for (int i = 0; i < 8; i++) {
				plr_power[i] = PlayerPrefs.GetFloat("pP[" + i + "]", plr_power[i]);
				plr_hp_mult[i] = PlayerPrefs.GetFloat("pHP[" + i + "]", 1.0f);
				
				if(plr_hp_mult[i] > 1.5f) {
					plr_hp_mult[i] = 1.0f;
					PlayerPrefs.SetFloat("pHP[" + i + "]", plr_hp_mult[i]);
				}
				
				plr_clutch_drop[i] = PlayerPrefs.GetFloat("pCD[" + i + "]", plr_clutch_drop[i]);
				plr_reaction[i] = PlayerPrefs.GetFloat("pRT[" + i + "]", 0.5f);
				plr_wheel_cool_rate[i] = PlayerPrefs.GetFloat("pWCR[" + i + "]", 0.5f);
				plr_max_wheel_cool[i] = PlayerPrefs.GetFloat("pMWC[" + i + "]", 0.8f);
				plr_et[i] = PlayerPrefs.GetString("pET[" + i + "]", string.Empty);
				plr_ride_class[i] = PlayerPrefs.GetInt("plrRC[" + i + "]", 0);
				plr_ride_index[i] = PlayerPrefs.GetInt("plrRI[" + i + "]", UnityEngine.Random.Range(0, 3));
				plr_nitrous[i] = PlayerPrefs.GetInt("pN[" + i + "]", 0);
				plr_improve_amt[i] = PlayerPrefs.GetFloat("pIA[" + i + "]", 0.002f);
				plr_steering_skill[i] = PlayerPrefs.GetFloat("pSS[" + i + "]", 0.075f);
				print("plr_hp_mult = " + plr_hp_mult[i] + " plr_reaction = " + plr_reaction[i] + " plr_clutch_drop = " + plr_clutch_drop[i]);
			}
		}
	}

	private void CreatePit()
	{
		DisablePit();
	}
}
