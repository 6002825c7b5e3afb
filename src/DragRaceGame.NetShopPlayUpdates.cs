/*
 * Runs the per-frame logic for three modes of a drag-race game: the online lobby, the shop, and
 * the race. updateNet opens a Net connection on first use and re-sends a "<~>"-delimited FEED
 * message every 2 seconds while offering or accepting a challenge. It also sorts incoming FEED
 * messages by the type in field 5 into four challenge slots, whose panels expire on timers. When a
 * type-2 confirmation arrives while accepting, the lobby socket closes and a second Net, playnet,
 * connects for the race. updatePlay then exchanges STREAM state over playnet, moves both racers
 * through updateMove, drives the AI opponent offline, and animates the results UI.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Net.Sockets;
using UnityEngine.Purchasing;
using System.IO.Ports;

public partial class DragRaceGame : MonoBehaviour, IStoreListener {

	/// <summary>
	/// Lobby update. Slots 0-2 hold incoming challenge offers and slot 3 holds an acceptance of
	/// this player's own offer; the arrays net_game_rx, net_game_rx_net_id and net_game_offer_timer
	/// are indexed by that slot number.
	/// </summary>
	void updateNet()
	{
		// The input handlers run before any socket work, because they can leave the lobby and null
		// net.
		DoKeyStroke_Net ();
		DoTouchScreen_Net ();
		if (net == null && !load_net_first) return; // the lobby was left this frame

        // On the first lobby frame, creates the connection and picks a random net_id from 0 to
        // 999999. Other players use this id to address this client. The lobby connects with -1,
        // while the race connection below passes net_race_id.
        if (load_net_first) {
            load_net_first = false;
            net = new Net();
            net_id = UnityEngine.Random.Range(0, 1000000);
            net.setupSocket(net_id);
            net.connect(-1);
        }


		// While waiting for a challenger, re-broadcasts a type-0 offer. The countdown resets to 2,
		// so the offer goes out about every 2 seconds. The message carries, in order: this
		// player's id, best ET, wager, type flag, then zeros, -1, own net_id and seven zero
		// padding fields.
		if (waiting_for_challenger) {
			sending_game_wait -= Time.deltaTime;
			if (sending_game_wait < 0) {
				net_out = "FEED<~>"+this.my_fb_id+"<~>"+racers[playerIndex].best_et.ToString()+"<~>"+net_game_custom_wager.ToString();
				net_out += "<~>0<~>";  
				net_out += "0<~>";
				net_out += "0<~>";
				net_out += "0<~>";
				net_out += "-1<~>"; //net_race_id
				net_out += net_id+"<~>";
				net_out += "0<~>";
				net_out += "0<~>";
				net_out += "0<~>";
				net_out += "0<~>";
				net_out += "0<~>";
				net_out += "0<~>";
				net_out += "0<~>";
				net.send(net_out);
				sending_game_wait = 2;
			}
		}

		// Accepting an offer sends a type-1 message on the same 2-second cadence. Its target field
		// is the net id stored in the chosen slot, and it adds this player's class and dragster
		// index so the challenger can set up the race.
		if (accepting_challenge) {
			accepting_challenge_wait -= Time.deltaTime;
			if (accepting_challenge_wait < 0) {
				net_out = "FEED<~>"+ this.my_fb_id +"<~>"+racers[playerIndex].best_et.ToString()+"<~>"+net_game_custom_wager;
				net_out += "<~>1<~>";
				net_out += this.net_game_rx_net_id[this.accepting_challenge_number] + "<~>";
				net_out += this.MyClass + "<~>";
				net_out += this.MyDragsterIndex + "<~>";
				net_out += "-1<~>"; //net_race_id
				net_out += net_id+"<~>";
				net_out += "0<~>";
				net_out += "0<~>";
				net_out += "0<~>";
				net_out += "0<~>";
				net_out += "0<~>";
				net_out += "0<~>";
				net_out += "0<~>";
				net.send(net_out);
				accepting_challenge_wait = 2;
			}
		}

        // Set when an offer must not claim a new slot, either because its sender already holds one
        // or because its wager is more than the player's money.
        bool net_game_feed_skip = false;
        try
        {
            // A failed read reconnects with the same net_id and treats the frame as having no
            // input, so the parsing below sees an empty string.
            net_in = net.read();
        }
        catch
        {
            net.setupSocket(net_id);
            net.connect(-1);
            net_in = string.Empty;
        }
        if (net_in.Length > 0)
        {
            if (net_in.Contains("FEED"))
            {
                string[] net_game_feed = net_in.Split(split_string, StringSplitOptions.None);
                // Validating first ensures the int.Parse and float.Parse calls on fields 3, 4, 6,
                // 7, 8 and 10 below cannot throw.
                bool net_game_feed_ok = IsWellFormedFeed(net_game_feed);

                // Type 0 is an open offer. Its sender's net id is in field 10.
                if (net_game_feed_ok && net_game_feed[5].Equals(("0")))
                {
                    // Senders on the auto-deny list are ignored for the rest of the session. The
                    // list is only added to here.
                    if (!challenge_autodeny_list.Contains(int.Parse(net_game_feed[10])))
                    {
                        // A repeat offer from a sender already in a slot only refreshes that
                        // slot's 6-second timer instead of taking a second slot.
                        for (int i = 0; i < 3; i++)
                        {
                            if (int.Parse(net_game_feed[10]) == net_game_rx_net_id[i])
                            {
                                net_game_feed_skip = true;
                                net_game_offer_timer[i] = 6;
                                break;
                            }
                        }
                        // The wager check also runs for a repeat sender, so an offer that becomes
                        // unaffordable puts its sender on the auto-deny list.
                        if (int.Parse(net_game_feed[4]) > money)
                        {
                            challenge_autodeny_list.Add(int.Parse(net_game_feed[10]));
                            net_game_feed_skip = true;
                        }
                        if (!net_game_feed_skip)
                        {
                            // Takes the first free slot of 0-2. If all three are occupied, the
                            // offer is dropped this frame and will be tried again when the sender
                            // re-sends.
                            for (int i = 0; i < 3; i++)
                            {
                                if (!net_game_rx[i])
                                {
                                    net_game_offer_timer[i] = 6;
                                    net_game_rx_net_id[i] = int.Parse(net_game_feed[10]);
                                    net_game_rx_fb_id[i] = net_game_feed[2];
                                    net_game_rx_et[i] = float.Parse(net_game_feed[3]);
                                    net_game_rx_wager[i] = int.Parse(net_game_feed[4]);
                                    // Only the first slot filled after the flag is raised becomes
                                    // the panel whose image is set. Clearing the flag stops later
                                    // offers from replacing it.
                                    if (ok_to_change_net_game_img_panel_to_set)
                                    {
                                        net_game_img_panel_to_set = i;
                                        ok_to_change_net_game_img_panel_to_set = false;
                                    }
                                    // SetNetChallengeFBStuff is skipped when my_fb_id equals the
                                    // fixed value checked here.
                                    if (!this.my_fb_id.Equals("1001000100"))
                                    {
                                        SetNetChallengeFBStuff(net_game_feed[2]);
                                    }

                                    //Set panel to be drawn
                                    net_game_panel_go[i].SetActive(true);
                                    net_game_go[i].text = "RACE";
                                    net_game_go_bg[i].text = "RACE";
                                    net_game_et[i].text = "ET: " + net_game_feed[3];
                                    net_game_et_bg[i].text = "ET: " + net_game_feed[3];
                                    net_game_wager[i].text = "WAGER: $" + net_game_feed[4];
                                    net_game_wager_bg[i].text = "WAGER: $" + net_game_feed[4];
                                    net_game_rx[i] = true;
                                    // The slot image stays hidden until it is set for this panel.
                                    net_game_img[i].enabled = false;
                                    break;
                                }
                            }
                        }
                    }
                }
                else if (net_game_feed_ok && net_game_feed[5].Equals(("1")))
                {
                    // Type 1 is an acceptance. It is handled only when field 6 names this client's
                    // net_id, so acceptances meant for other players are ignored.
                    if (int.Parse(net_game_feed[6]) == net_id)
                    {
                        if (!accept_autodeny_list.Contains(int.Parse(net_game_feed[10])))
                        {
                            // Slot 3 holds one acceptance at a time. While it is occupied, only a
                            // re-send from the same acceptor refreshes the timer, and other
                            // acceptors are ignored.
                            if (!net_game_rx[3])
                            {
                                recieved_challenge_accept = true;

                                net_game_rx_net_id[3] = int.Parse(net_game_feed[10]);
                                net_game_rx_fb_id[3] = net_game_feed[2];
                                net_game_rx_et[3] = float.Parse(net_game_feed[3]);
                                net_game_rx_wager[3] = int.Parse(net_game_feed[4]);
                                // The opponent's class and dragster index are kept so the race can
                                // load the opponent's car.
                                net_game_op_dC = int.Parse(net_game_feed[7]);
                                net_game_op_dI = int.Parse(net_game_feed[8]);

                                if (ok_to_change_net_game_img_panel_to_set)
                                {
                                    net_game_img_panel_to_set = 3;
                                    ok_to_change_net_game_img_panel_to_set = false;
                                }
                                if (!this.my_fb_id.Equals("1001000100"))
                                {
                                    SetNetChallengeFBStuff(net_game_feed[2]);
                                }
                                net_game_et[3].text = "ET: " + net_game_feed[3];
                                net_game_et_bg[3].text = "ET: " + net_game_feed[3];
                                net_game_wager_bg[3].text = "WAGER $" + net_game_feed[4];
                                net_game_wager[3].text = "WAGER $" + net_game_feed[4];
                                net_game_go_bg[3].text = "RACE";
                                net_game_go[3].text = "RACE";
                                net_game_rx[3] = true;
                                net_game_et_bg[3].enabled = true;
                                net_game_et[3].enabled = true;
                                net_game_img[3].enabled = false;
                                net_game_no_bg[3].enabled = true;
                                net_game_no[3].enabled = true;
                                net_game_name_bg[3].text = string.Empty;
                                net_game_name[3].text = string.Empty;
                                net_game_name_bg[3].enabled = true;
                                net_game_name[3].enabled = true;
                                // The slot-browsing arrows are hidden while the acceptance panel
                                // is shown.
                                net_game_larrow.enabled = false;
                                net_game_rarrow.enabled = false;
                                // The acceptor re-sends every 2 seconds, so 4.2 seconds allows
                                // about two missed re-sends before the panel is hidden.
                                received_challenge_accept_timer = 4.2f;
                            }
                            else
                            {
                                if (int.Parse(net_game_feed[10]) == net_game_rx_net_id[3])
                                {
                                    received_challenge_accept_timer = 4.2f;
                                }
                            }
                        }
                    }
                }
                else if (net_game_feed_ok && net_game_feed[5].Equals(("2")))
                {
                    // Type 2 confirms a challenge this client accepted. It is acted on only if it
                    // is addressed to this net_id and an acceptance is still in progress.
                    if (int.Parse(net_game_feed[6]) == net_id)
                    {
                        if (accepting_challenge)
                        {
                            net_game_op_dC = int.Parse(net_game_feed[7]);
                            net_game_op_dI = int.Parse(net_game_feed[8]);
                            // The final wager is the one from the offer slot that was accepted,
                            // not this player's custom wager.
                            net_final_wager = net_game_rx_wager[this.accepting_challenge_number];
                            // The lobby socket is told "done" and closed before net is nulled.
                            // Then the race connection opens under the same net_id, joined to
                            // net_race_id.
                            net.send("done");
                            net.closeSocket();
                            net = null;
                            playnet = new Net();
                            playnet.setupSocket(net_id);
                            playnet.connect(net_race_id);
                            recieved_accepted_challenge_accept = true;
                            accepting_challenge = false;
                            GoToNetRace();
                        }
                    }
                }
            }
        }
        // Each offer timer counts down only while its slot is occupied. At zero the slot is freed
        // and its net id is reset to -1, so a later offer from that sender fills a fresh slot
        // instead of counting as a repeat.
        for(int i = 0; i < 3; i++)
        {
            if (net_game_rx[i])
            {
                net_game_offer_timer[i] -= Time.deltaTime;
            }
            if (net_game_offer_timer[i] <= 0)
            {
                net_game_rx[i] = false;
                net_game_rx_net_id[i] = -1;
                net_game_panel_go[i].SetActive(false);
            }
        }
        // When no acceptance re-send has arrived within the timer, the slot-3 panel switches to
        // STOP and its labels are hidden.
        if (recieved_challenge_accept)
        {
            received_challenge_accept_timer -= Time.deltaTime;
            if (received_challenge_accept_timer <= 0)
            {
                recieved_challenge_accept = false;
                net_game_go_bg[3].text = "STOP";
                net_game_go[3].text = "STOP";
                net_game_name[3].enabled = false;
                net_game_name_bg[3].enabled = false;
                net_game_et[3].enabled = false;
                net_game_et_bg[3].enabled = false;
                net_game_img[3].enabled = false;
                net_game_no[3].enabled = false;
                net_game_no_bg[3].enabled = false;
            }
        }
	}

	/// <summary>
	/// Shop update. It restores the menu dragster after a purchase, plays the light flicker-on
	/// sequence, and runs the dyno sweep, then handles shop input.
	/// </summary>
	void updateShop()
	{
		// One-shot: plays the purchase sound and puts the menu dragster back at its stored
		// position.
		if (menudrs_down)
		{
			audio.PlayOneShot(partbought);
			menudrs.DragsterObject.transform.position = menudrs.pos;
			menudrs_down = false;
		}

		if (turn_on_shop_lights)
		{
			// View 0 flickers lights 1 and 2, and any other view flickers light 0.
			if (shop_view == 0)
			{
				for (int i = 1; i < 3; i++)
				{
					if (shop_light_flicker_wait[i] > 0)
					{
						shop_light_flicker_wait[i] -= Time.deltaTime;
					}
					else 
					{
						// Each flicker uses up one count and toggles the light, with a buzz only
						// when it turns on. The next wait is count × 0.02 s, so flickers speed up.
						// For example, a count of 5 gives waits of 0.08, 0.06, 0.04 and 0.02 s,
						// and then the light stays on.
						shop_light_flicker_times[i] -= 1;
						if (shop_light_flicker_times[i] > 0)
						{
							if (shop_light[i].isActiveAndEnabled)
							{
								shop_light[i].enabled = false;
							}
							else
							{
								shop_light[i].enabled = true;
								audio.PlayOneShot(light_buzz);
							}
							shop_light_flicker_wait[i] = shop_light_flicker_times[i] * 0.02f;
						}
						else
						{
							shop_light[i].enabled = true;
						}
					}
				}
				// The sequence ends only when the counts reach exactly 0.
				if (shop_light_flicker_times[1] == 0 && shop_light_flicker_times[2] == 0)
				{
					turn_on_shop_lights = false;
				}
			}
			else
			{
				if (shop_light_flicker_wait[0] > 0)
				{
					shop_light_flicker_wait[0] -= Time.deltaTime;
				}
				else 
				{
					shop_light_flicker_times[0] -= 1;
					if (shop_light_flicker_times[0] > 0)
					{
						if (shop_light[0].isActiveAndEnabled)
						{
							shop_light[0].enabled = false;
						}
						else
						{
							shop_light[0].enabled = true;
                            audio.PlayOneShot(light_buzz);
						}
						shop_light_flicker_wait[0] = shop_light_flicker_times[0] * 0.02f;
					}
					else
					{
						shop_light[0].enabled = true;
					}
				}

				if (shop_light_flicker_times[0] == 0)
				{
					turn_on_shop_lights = false;
				}
			}
		}  // end turn_on_shop_lights

		// One-shot start of a dyno run. It builds the graph, starts the sweep at bar 10 and resets
		// the recorded peak.
		if (start_dyno)
		{
			start_dyno = false;
			CreateDynoGraph ();
			run_dyno = true;
			show_graph_bar = 10;
			menudrs.afo_timer = 0.0f;
			menudrs.afo_wait = 0.1f;
			menudrs.toPlay = menudrs.SOUND_AFOSTART;
			menudrs.playSound();
			peak_hp = 0;
		}

		if (run_dyno)
		{
			// Engine speed follows the bar position, at 60 × bar/100. Bar 50 gives 30, which
			// displays as 30 × 166.66 ≈ 4999 RPM.
			menudrs.DynoRpm = 60.0f * (show_graph_bar/100.0f);
			menudrs.presentSoundDyno();
			menudrs.updateHorsepower(menudrs.DynoRpm);
			if (menudrs.Horsepower > peak_hp)
			{
				peak_hp = menudrs.Horsepower;
			}

			graph_hp.text = "MAX HP: " + (int)(peak_hp);
			graph_rpm.text = "RPM: " + (int)(menudrs.DynoRpm * 166.66f);

			// A new bar is lit every 0.03 s, so going from bar 10 to bar 100 takes 90 steps, about
			// 2.7 seconds at high frame rates.
			if (dyno_next_wait <= 0)
			{
				show_graph_bar += 1;
				if (show_graph_bar < 100)
				{
					for (int i = 0; i < show_graph_bar; i++)
					{
						if (i <= show_graph_bar && !graph_bar[i].isActiveAndEnabled)
						{
							graph_bar[i].enabled = true;
						}
					}
				}
				else
				{
					// At bar 100 the peak is saved per class and dragster index under a key such
					// as "last_dyno_max_hp[2][5]", and the stop sound ends the run.
					PlayerPrefs.SetInt("last_dyno_max_hp[" + menudrs.DragsterClass + "][" + menudrs.DragsterIndex + "]", (int)(peak_hp));
					run_dyno = false;
					menudrs.toPlay = menudrs.SOUND_AFOSTOP;
					menudrs.playSound();
				}
				dyno_next_wait = 0.03f;
			}
			else
			{
				dyno_next_wait -= Time.deltaTime;
			}

		}

		DoKeyStroke_Shop ();
		DoTouchScreen_Shop();
	}

	/// <summary>
	/// Race update. It handles input, network exchange, movement, the AI, UI effects, camera and
	/// gauges. In a network race it ends by streaming the local racer's state.
	/// </summary>
	void updatePlay()
	{
		// Runs only until the result is calculated, so the finish is processed once.
		if (drag_done && !result_calculated)
		{
			CheckToFireRaceFinished();
		}

		DoTouchScreen_Play ();
		DoKeyStroke ();

		if (net_race)
		{

			// While waiting for the race link, re-sends the type-2 confirmation on the lobby
			// socket every 2 seconds to the acceptor in slot 3. The re-sending stops once playnet
			// returns data.
			if (accepting_accepted_challenge)
			{
				accepting_accepted_challenge_wait -= Time.deltaTime;
				if (accepting_accepted_challenge_wait <= 0)
				{

					net_out = "FEED<~>"+ this.my_fb_id +"<~>"+racers[playerIndex].best_et.ToString()+"<~>"+net_game_custom_wager.ToString();
					net_out += "<~>2<~>";
					net_out += this.net_game_rx_net_id[3] + "<~>";
					net_out += this.MyClass + "<~>";
					net_out += this.MyDragsterIndex + "<~>";
					net_out += "-1<~>"; //net_race_id
					net_out += net_id+"<~>";
					net_out += "0<~>";
					net_out += "0<~>";
					net_out += "0<~>";
					net_out += "0<~>";
					net_out += "0<~>";
					net_out += "0<~>";
					net_out += "0<~>";
					net.send(net_out);
					playnet_in = playnet.read();
					if (playnet_in.Length > 0)
					{
						if (net_out.Contains("FEED"))
						{
							accepting_accepted_challenge = false;
						}
					}

					accepting_accepted_challenge_wait = 2;

				}

			}

			try {
				playnet_in = playnet.read();
				if (playnet_in.Length > 0) {
					net_string = playnet_in.Split(split_string, StringSplitOptions.None);
					// A message whose field 2 is "S" is a start-time sync. Any other message is
					// the opponent's state, and receiving one restarts the 5-second silence
					// allowance.
					if (!net_string[2].Equals("S"))
					{
						racers[opponentIndex2].net_string = net_string;
						playnet_not_received_holddown = 5;
					}
					else 
					{
                        // The start wait is cut by how many milliseconds have passed since the
                        // sender's stamp. For example, local 120 ms and remote 950 ms give 1120 −
                        // 950 = 170 ms, so the wait drops by 0.17 s.
                        tree_timer_fix = System.DateTime.Now.Millisecond;
                        if (tree_timer_fix < long.Parse(net_string[3]))
                        {
                            tree_timer_fix += 1000; // the second rolled over
                        }
						drag_start_wait -= (tree_timer_fix - int.Parse(net_string[3])) / 1000f; // ms to s
					}
				} else {
					// If playnet stays silent for 5 seconds before the result screen, the wager is
					// credited and the race is left.
					playnet_not_received_holddown -= Time.deltaTime;
					if (playnet_not_received_holddown <= 0)
					{
						if (!show_result)
						{
							money_add = true; 
							money_to_add += this.net_final_wager;
							LeaveNetRace();
						}
					}
				}
			} catch {
			}
		}

		if (!practice)
		{
			// Within 100 units, the opponent's engine volume falls off linearly with distance. A
			// 25-unit gap gives 0.75. Beyond 100 units the previous value is kept.
			if (Mathf.Abs(racers[playerIndex].DragsterObject.transform.position.z - racers[opponentIndex2].DragsterObject.transform.position.z) < 100)
			{
				racers[opponentIndex2].distance_for_volume = 1.0f * (1.0f - Mathf.Abs(racers[playerIndex].DragsterObject.transform.position.z - racers[opponentIndex2].DragsterObject.transform.position.z) / 100.0f);
			}
		}
		else
		{
			racers[opponentIndex2].distance_for_volume = 0;
		}

		for (int i = 0; i < 2; i++)
		{
			// In practice only the player's dragster is moved.
			if (!practice || i == playerIndex)
			{
				updateMove(i);
				// The progress marker maps z onto 21%–79% of the screen width. z = 0 sits at 0.21
				// × width and z = QUARTER_MILE + START_LINE − 3 at 0.79 × width. The marker stops
				// updating past the finish.
				if (racers[i].pos.z / (QUARTER_MILE + START_LINE) <= 1)
				{
					indicator_dr_v[i] = indicator_dr[i].transform.position;
					indicator_dr_v[i].x = 0.21f * Screen.width + 0.58f * Screen.width * (racers[i].pos.z  / ((QUARTER_MILE + START_LINE) - 3));
					indicator_dr[i].transform.position = indicator_dr_v[i];
				}
			}
		}

		// After the clutch has been held for 2 seconds, a hint is shown and the timer resets.
		if (foot_on_the_clutch)
		{
			foot_on_the_clutch_timer += Time.deltaTime;
			if (foot_on_the_clutch_timer > 2.0f)
			{
				foot_on_the_clutch = false;
				clutch_helper_text.text = "let off the clutch";
				foot_on_the_clutch_timer = 0; 
			}
		}

		// The shift bubble is shown only for a manual car racing below third gear with EngineRpm
		// above 40.
		if (drag_started && !racers[playerIndex].automatic && !show_result)
		{
			if (racers[playerIndex].EngineRpm > 40 && racers[playerIndex].gear < 3)
			{
				if (!shift_bubble.isActiveAndEnabled)
				{
					shift_bubble.enabled = true;
					shift_bubble_text.enabled = true;
				}
			}
			else
			{
				shift_bubble.enabled = false;
				shift_bubble_text.enabled = false;
				
			}
		}
		else
		{
			if (shift_bubble.isActiveAndEnabled)
			{
				shift_bubble.enabled = false;
				shift_bubble_text.enabled = false;
			}
		}

		// A jet that is not at the line has its clutch held at 0 while released. Any other car
		// switches clutch_release from 1 to -1 once the clutch is partly out.
		if (!racers[playerIndex].jet || racers[playerIndex].dr_at_line)
		{
			if (racers[playerIndex].clutch_release == 1)
			{
				if (racers[playerIndex].clutch_amt < 1)
				{
					racers[playerIndex].clutch_release = -1;
					SetClutch(Screen.height);
				}
			}
		}
		else
		{
			if (racers[playerIndex].clutch_release == 1)
			{
				if (racers[playerIndex].clutch_amt > 0)
				{
					racers[playerIndex].clutch_amt = 0;
				}
			}
		}

		// One-shot: starts the result slide after the player's crashed car comes to rest.
		if (racers[playerIndex].crashed && racers[playerIndex].stopped_after_crash)
		{
			if (triggered_slide_result)
			{
				triggered_slide_result = false;
				slide_results = true;
			}
		}
		if (slide_results)
		{
			// The results panel moves past its target by calcX(100) in steps of 50, then returns
			// in steps of 30 and snaps to the target. Any practice bonus is credited once, when it
			// lands.
			if (slide_results_overshoot)
			{
				if (results_scroll_x < results_scroll_target + calcX(100))
				{
					race_over_rt.anchoredPosition = new Vector2(results_scroll_x, race_over_rt.anchoredPosition.y);
					results_scroll_x += 50;
				}
				else
				{
					slide_results_overshoot = false;
				}
			}
			else
			{
				if (results_scroll_x > results_scroll_target)
				{
					race_over_rt.anchoredPosition = new Vector2(results_scroll_x, race_over_rt.anchoredPosition.y);
					results_scroll_x -= 30;
				}
				else
				{
					race_over_rt.anchoredPosition = new Vector2(results_scroll_target, race_over_rt.anchoredPosition.y);
					slide_results_overshoot = true;
					slide_results = false;
					if (do_practice_bonus)
					{
						money_add = true;
						money_to_add += this.practice_bonus;
					}
				}
			}

		}

		// Blinks the best-ET label every 0.5 s. With a level-up, it alternates between NEW BEST
		// and the level-up text on each show. The ET label of the player's own lane blinks in
		// step, with lane 2 for racer 0 and lane 1 for racer 1.
		if (racers[playerIndex].best)
		{
			this.new_best_blink -= Time.deltaTime;
			if (new_best_blink < 0)
			{
				if (best_et_bg.isActiveAndEnabled)
				{

					best_et_bg.enabled = false;	
					best_et.enabled = false;
					if (playerIndex == 0)
					{
						lane2_race_over_et.enabled = false;
					}
					else
					{
						lane1_race_over_et.enabled = false;
					}

				}
				else
				{
					best_et_bg.enabled = true;	
					best_et.enabled = true;		
				
					if (did_a_level_up)
					{
						this.blink_rotation += 1;
						if (blink_rotation > 1)
						{ 
							blink_rotation = 0;
						}
						if (blink_rotation == 0)
						{
							best_et_bg.text = "NEW BEST";	
							best_et.text = "NEW BEST";
						}
						else if (blink_rotation == 1)
						{
							best_et_bg.text = "ALSO...LEVEL UP";	
							best_et.text = "ALSO...LEVEL UP";
						}
					}
					else
					{
						best_et_bg.text = "NEW BEST";	
						best_et.text = "NEW BEST";
					}
					if (playerIndex == 0)
					{
						lane2_race_over_et.enabled = true;
					}
					else
					{
						lane1_race_over_et.enabled = true;
					}
				}
				new_best_blink = 0.5f;
			}
		}
		else
		{
			// Without a new best, a level-up alone blinks the same way with LEVEL UP.
			if (did_a_level_up)
			{
				new_best_blink -= Time.deltaTime;
				if (new_best_blink < 0)
				{
					if (best_et_bg.isActiveAndEnabled)
					{

						best_et_bg.enabled = false;	
						best_et.enabled = false;
						if (playerIndex == 0)
						{
							lane2_race_over_et.enabled = false;
						}
						else
						{
							lane1_race_over_et.enabled = false;
						}

					}
					else
					{
						best_et_bg.enabled = true;	
						best_et.enabled = true;		
						best_et_bg.text = "LEVEL UP";	
						best_et.text = "LEVEL UP";
						if (playerIndex == 0)
						{
							lane2_race_over_et.enabled = true;
						}
						else
						{
							lane1_race_over_et.enabled = true;
						}
					}
					new_best_blink = 0.5f;
				}
			}
		}

		manageRace ();

		// The AI drives the opponent only offline. In a network race the opponent follows streamed
		// data.
		if (!net_race) 
		{
			update_AI_Driver ();
		} 

		updateCamera ();
		updateGauge ();


		if (net_race) 
		{
			try 
			{	
				// The STREAM message carries 24 values: position, angular position, speed, race
				// and net ids, spin and wheel state, staging, crash, foul and finish flags, and
				// timing and display strings. Send errors are ignored.
				playnet_out = "STREAM<~>" + racers [playerIndex].DragsterObject.transform.position.x + "<~>" + racers [playerIndex].DragsterObject.transform.position.y + "<~>" + racers [playerIndex].DragsterObject.transform.position.z + "<~>";
				playnet_out += racers [playerIndex].ang_pos.x + "<~>" + racers [playerIndex].ang_pos.y + "<~>" + racers [playerIndex].ang_pos.z + "<~>"; 
				playnet_out += racers [playerIndex].Velocity.z + "<~>" + net_race_id + "<~>" + net_id + "<~>" + racers [playerIndex].spin_angle + "<~>" + racers[playerIndex].spin_angle_compensate + "<~>" + racers[playerIndex].wheel_size_up_amt + "<~>" + racers[playerIndex].center + "<~>" + racers[playerIndex].burnout_started + "<~>" + racers[playerIndex].burnout_done + "<~>";
				playnet_out += racers [playerIndex].dr_at_line + "<~>" + racers [playerIndex].moving_to_line + "<~>" + racers [playerIndex].Collider.crashed + "<~>" + racers[playerIndex].foulStart + "<~>" + racers[playerIndex].crossed_finish + "<~>";
				playnet_out += racers[playerIndex].ElapsedTime + "<~>" + racers[playerIndex].et_display + "<~>" + racers[playerIndex].speed_display + "<~>" + racers[playerIndex].time + "<~>";
				playnet.send (playnet_out);

			} 
			catch 
			{
			}
		}
	}

	/// <summary>
	/// Advances the finish logic for racer d: it sets the finish flag, runs the one-time finish
	/// handling, and decides when the race is done.
	/// </summary>
	void updateMove(int d)
	{
		if (racers [d].wheel [1][0].transform.position.z >= QUARTER_MILE + START_LINE - 1) {
			// In a network race only the local player's finish flag is set here.
			if (d == playerIndex || !net_race) {
				racers [d].crossed_finish = true;
			}
		}
		// do_finish_stuff is cleared first, so this block runs once per racer.
		if (racers[d].crossed_finish && racers[d].do_finish_stuff)
		{
			racers[d].do_finish_stuff = false;

			if (d == 0)
			{
				opponentIndex = 1;
			}
			else
			{
				opponentIndex = 0;
			}

			racers [d].disablePedals(12);
			racers[d].releasePedals ();
			accel_text.color = Color.white;
			clutch_text.color = Color.white;
			racers [d].chute_opened = true;
			if (!net_race || d == playerIndex)
			{
				racers[d].ElapsedTime = racers[d].time;
			}
			if (!racers[d].played_doppler && d == playerIndex)
			{
				racers[d].played_doppler = true;
				racers[d].purpose = racers[d].play;
				racers[d].toPlay = racers[d].SOUND_AFODOPPLER;
				racers[d].playSound();
			}
			// A foul start in a network race gets a time of 200000, which loses any comparison.
			if (net_race && racers[d].foulStart) 
			{
				racers [d].time = 200000;
			}
			else
			{
				racers [d].time = sec + sub / 1000;
			}


			if (!practice) {
				if (!racers [playerIndex].crashed) {
					if (d == playerIndex) {
						if (racers [d].time < racers [d].best_et) {
							racers [d].best = true;
						}
					}
				}
			}

			if (!net_race || d == playerIndex)
			{
				if ((d == 1 && racers [0].crossed_finish) || (d == 0 && racers [1].crossed_finish)) {
					// Equal times are split by 3 ms: the racer with the better reaction time is
					// shifted 3 ms earlier, and the other 3 ms later. For example, sub 2 borrows a
					// second and becomes 997.
					if (racers [0].time == racers [1].time) {
						if (racers [d].ReactionTime < racers [opponentIndex].ReactionTime) {
							if (sub > 3) {
								sub -= 3;
							} else {
								sec -= 1;
								sub = 997;
							}
						} else {
							if (sub < 997) {
								sub += 3;
							} else {
								sec += 1;
								sub = 3;
							}
						}
						racers [d].time = sec + sub / 1000;
					}
				}
			
				// Pads milliseconds to three digits, so sec 7 with sub 45 gives "7.045".
				if (sub < 10) {
					time_display = (int)sec + ".00" + (int)sub;
				} else {
					if (sub < 100) {
						time_display = (int)sec + ".0" + (int)sub;
					} else {
						time_display = (int)sec + "." + (int)sub;
					}
				}
				if (d == playerIndex) {
					racers [d].et_display = time_display;
				} 
				else
				{
					if (!practice) {
						racers [d].et_display = time_display;
					}
				}
				// Displayed speed is Velocity.z × 150, shown as MPH.
				racers [d].speed_display = (int)(racers [d].Velocity.z * 150.0f) + "MPH";
			}
			// Racer 0's results go to the lane-2 labels and racer 1's to lane 1.
			if (d == 0) {
				lane2_et_bg_text.text = "ET:" + racers [d].et_display;
				lane2_et_text.text = "ET:" + racers [d].et_display;
				lane2_speed_bg_text.text = racers [d].speed_display;
				lane2_speed_text.text = racers [d].speed_display;
			}
			else {
				lane1_et_bg_text.text = "ET:" + racers [d].et_display;
				lane1_et_text.text = "ET:" + racers [d].et_display;
				lane1_speed_bg_text.text = racers [d].speed_display;
				lane1_speed_text.text = racers [d].speed_display;
			}



			if (practice) {
				drag_done = true;
			}
			else {
				// Offline, the ET is also recorded in plr_et, under the opponent's index or the
				// player's index.
				if (!net_race) {
					if (d == opponentIndex2)
					{
						this.plr_et[this.my_opponent] = racers[d].et_display;
					}
					else
					{
						this.plr_et[this.myIndex] = racers[playerIndex].et_display;
					}
				}
			}


		
		}
		

		// In practice, a tire failure or crash also ends the run. Otherwise each racer must have
		// finished, crashed or fouled, and the condition lists all nine pairs of those three
		// states.
		if (!drag_done) {
			if (practice) {
				if (racers [playerIndex].tires_failed || racers [playerIndex].crashed) {
					drag_done = true;
				}
			}
			else {
				if ((racers [0].crossed_finish && racers [1].crossed_finish) || (racers[0].crashed && racers[1].crossed_finish) || (racers[0].crossed_finish && racers[1].crashed) || (racers[0].crashed && racers[1].crashed) || (racers[0].crossed_finish && racers[1].foulStart) || (racers[0].foulStart && racers[1].crossed_finish) || (racers[0].crashed && racers[1].foulStart) || (racers[0].foulStart && racers[1].crashed) || (racers[0].foulStart && racers[1].foulStart)) {
					drag_done = true;
				}
			}
		}
	}

	/// <summary>
	/// Drives the offline opponent through three phases: burnout, staging and racing, and after the
	/// finish.
	/// </summary>
	void update_AI_Driver()
	{
		// During the burnout the AI holds full throttle with the clutch engaged and pulls x toward
		// the centre (×0.8 each frame). It also clears the one-shot sound flags for the next race.
		if (!racers [opponentIndex2].burnout_done)
		{ 
			this.did_play_AI_doppler = false;
			this.did_play_AI_burnout_stop = false;
			racers [opponentIndex2].gas = true;
			racers [opponentIndex2].do_idle = false;
			racers [opponentIndex2].clutch = true;
			racers [opponentIndex2].clutch_amt = 1;
			racers [opponentIndex2].ThrottlePosition = this.totalForce;
			racers [opponentIndex2].pos.x *= 0.8f;
		}
		else 
		{
			if (racers [opponentIndex2].crossed_finish)
			{
				// The doppler sound plays once after the finish, and then the pedals are released
				// every frame.
				if (!did_play_AI_doppler)
				{
					did_play_AI_doppler = true;
					racers[opponentIndex2].played_doppler = true;
					racers[opponentIndex2].purpose = 0;
					racers[opponentIndex2].toPlay = racers[opponentIndex2].SOUND_AFODOPPLER;
					racers[opponentIndex2].playSound();
				}

				racers [opponentIndex2].releasePedals ();
			}
			else
			{
				if (!did_play_AI_burnout_stop)
				{
					did_play_AI_burnout_stop = true;
					racers[opponentIndex2].purpose = 0;
					racers[opponentIndex2].toPlay = racers[opponentIndex2].SOUND_AFOSTOP;
					racers[opponentIndex2].playSound();
				}

				// The AI revs at 0.7 throttle once at the line until both cars are staged, then at
				// full throttle.
				if (!this.dr_both_at_start)
				{
					if (racers [opponentIndex2].dr_at_line) {
						racers [opponentIndex2].gas = true;
						racers [opponentIndex2].do_idle = false;
						racers[opponentIndex2].accel_amt = 0.7f;
						racers [opponentIndex2].ThrottlePosition = this.totalForce * racers [opponentIndex2].accel_amt;
					}
				}
				else
				{
					racers [opponentIndex2].gas = true;
					racers [opponentIndex2].do_idle = false;
					racers[opponentIndex2].accel_amt = 1f;
					racers [opponentIndex2].ThrottlePosition = this.totalForce * racers [opponentIndex2].accel_amt;
				}


				if (opponent_drop_clutch || drag_started)
				{
					// A clutch drop is one-shot. It uses the opponent's plr_clutch_drop amount, a
					// random spin angle from −7 to 8, and a pitch kick of −4.3 × clutch. After the
					// start, the clutch stays fully engaged.
					if (opponent_drop_clutch)
					{
						opponent_drop_clutch = false;
						racers [opponentIndex2].clutch_amt = plr_clutch_drop[this.my_opponent];
						racers [opponentIndex2].spin_angle = UnityEngine.Random.value * 15 - 7;
						racers [opponentIndex2].AngularVelocity.x += racers [opponentIndex2].clutch_amt * -4.3f; 
					}
					else
					{
						racers [opponentIndex2].clutch_amt = 1;
					}
					racers [opponentIndex2].clutch = true;
				}
				if (racers[opponentIndex2].pos.x != 0 && racers[opponentIndex2].movement_radius != 0)
				{
					// Steering skill slows the return to centre. A skill of 0.1 scales x by 0.95
					// per frame instead of 0.85.
					racers [opponentIndex2].pos.x *= 0.85f + plr_steering_skill [my_opponent];
					racers [opponentIndex2].ang_pos.y *= 0.85f;
				}

				// Once nitrous_wait runs out, bought nitrous stays on while any amount remains.
				if (racers [opponentIndex2].nitrous_bought)
				{
					this.nitrous_wait -= Time.deltaTime;
					if (nitrous_wait < 0)
					{
						if (racers [opponentIndex2].nitrous_amount <= 0)
						{
							racers [opponentIndex2].doing_nitrous = false;
						}
						else
						{
							racers [opponentIndex2].doing_nitrous = true;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Accepts a split FEED only if it has at least 11 fields, fields 3, 4, 6, 7, 8 and 10 parse as
	/// numbers, and the wager is non-negative. Fields 2 and 5 are compared as strings, so they are
	/// not checked.
	/// </summary>
	private static bool IsWellFormedFeed(string[] feed)
	{
		if (feed == null || feed.Length < 11)
		{
			return false;
		}
		float et;
		int wager;
		int value;
		return float.TryParse(feed[3], out et)
			&& int.TryParse(feed[4], out wager) && wager >= 0
			&& int.TryParse(feed[6], out value)
			&& int.TryParse(feed[7], out value)
			&& int.TryParse(feed[8], out value)
			&& int.TryParse(feed[10], out value);
	}

}
