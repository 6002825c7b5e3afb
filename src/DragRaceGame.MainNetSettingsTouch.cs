/*
 * Turns taps on three menu screens (the main menu, the online challenge screen and the settings
 * screen) into state changes, saved preferences and label updates, and adds a keyboard path for
 * the challenge screen. Each touch handler walks every active touch each frame and acts only on
 * touches whose phase is Ended, so a button fires on release. Regions are picked by comparing the
 * touch position with fractions of Screen.width and Screen.height, measured from the bottom-left
 * corner as Unity reports them. The handlers share fields of the partial class. Steering, shifting
 * and start-tree choices go both to a field and to PlayerPrefs, and challenge slots 0–3 are held
 * in parallel arrays of flags, ids, wagers and labels.
 */
using UnityEngine;
using System;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public partial class DragRaceGame : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Handles main-menu taps. The checks run in a fixed order: the quality corner first, then the
    /// standings state (slide_rank_in), then pending sponsor popups, and only then the menu
    /// buttons. A tap is used by the first region that claims it.
    /// </summary>
    void DoTouchScreen_Main()
    {
        if (Input.touchCount > 0)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                // CurrentTouch is a shared field, so after the loop it still holds the last touch
                // that was examined.
                CurrentTouch = Input.GetTouch(i);
                if (CurrentTouch.phase.Equals(TouchPhase.Ended))
                {
                    // The bottom-right corner (right third of the width, lowest tenth of the
                    // height) cycles the graphics quality. A right-third tap higher up falls
                    // through to the standings check below.
                    if (CurrentTouch.position.x > Screen.width * 0.66f)
                    {
                        if (CurrentTouch.position.y < Screen.height * 0.1f)
                        {
                            quality++;
                            // Quality wraps after 5. For example, 5 becomes 6 and is reset to 0,
                            // so levels 0 to 5 cycle and quality_level_string is read at one of
                            // those six positions.
                            if (quality > 5)
                            {
                                quality = 0;
                            }
                            // The level is applied with expensive changes allowed, then saved
                            // under "quality" so it can be restored later.
                            QualitySettings.SetQualityLevel(quality, true);
                            PlayerPrefs.SetInt("quality", quality);

                            quality_level.text = quality_level_string[quality];
                            // continue ends handling of this touch, so the same tap cannot also
                            // reach the standings or menu logic.
                            continue;
                        }
                    }
                     // While slide_rank_in is false, left-half taps between 4% and 92% of the
                     // height open the link for one of ten standings rows. Every other ended tap
                     // that gets here sets slide_rank.
                     if (!slide_rank_in)
                    {
                        if (CurrentTouch.position.x < Screen.width * 0.5f)
                        {

                            if (CurrentTouch.position.y < Screen.height * 0.92f)
                            {
                                if (CurrentTouch.position.y > Screen.height * 0.04f)
                                {

                                    // The band from 4% to 92% of the height is cut into ten equal
                                    // rows counted from the top. With a height of 1000 the band is
                                    // 880 and each row 88: y=900 gives (880-860)/88 = 0.23, row 0,
                                    // and y=50 gives (880-10)/88 = 9.9, row 9.
                                    int ind = (int)(((Screen.height - (Screen.height * 0.12f)) - (CurrentTouch.position.y - Screen.height * 0.04f)) / ((Screen.height - Screen.height * 0.12f) / 10));

                                    // The cast truncates, so touches inside the band give indexes
                                    // 0 to 9 into main_standings_fb_link.
                                    Application.OpenURL(main_standings_fb_link[ind]);

                                    continue;
                                }
                            }
                        }
                        // Reached by right-half taps and by left-half taps outside the row band.
                        slide_rank = true;


                    }
                    else
                    {
                        // Sponsor popups take the tap before any menu button. The tease closes
                        // first, and the achievement plate only on a later tap, so one tap closes
                        // at most one popup.
                        if (show_sponsors_are_interested)
                        {
                            sponsor_tease_go.SetActive(false);
                            show_sponsors_are_interested = false;
                            // The saved key is deleted along with clearing the flag, so the stored
                            // state stays in step with the field.
                            PlayerPrefs.DeleteKey("show_sponsors_are_interested");

                        }
                        else if (show_sponsor_achieved)
                        {
                            sponsor_plate_go.SetActive(false);
                            money_add = true;


                            // The bonus is only queued: sponsor_sign_bonus at sponsor_level is
                            // added to money_to_add and money_add is raised. money itself does not
                            // change here.
                            money_to_add += sponsor_sign_bonus[sponsor_level];

                            show_sponsor_achieved = false;
                            PlayerPrefs.DeleteKey("show_sponsor_achieved");
                        }
                        else
                        {

                            // The blip plays only for menu-button taps, not for popup dismissals,
                            // standings links or the quality corner.
                            audio.PlayOneShot(blip);
                            // Left half: the top third opens the season, the middle third the
                            // shop, and the bottom third is split by x.
                            if (CurrentTouch.position.x < Screen.width * 0.5f)
                            {

                                if (CurrentTouch.position.y > Screen.height * 0.66f)
                                {
                                    ChangeState(state, GAME_SEASON);
                                }
                                else if (CurrentTouch.position.y > Screen.height * 0.33f)
                                {
                                    ChangeState(state, GAME_SHOP);
                                }
                                else if (CurrentTouch.position.x < Screen.width * 0.22f)
                                {
                                    // A tap in the bottom third below 22% of the width opens an
                                    // external page. The rest of that third opens the showroom.
                                    Application.OpenURL("https://www.facebook.com/sample.team.page/");
                                }
                                else
                                {
                                    ChangeState(state, GAME_SHOWROOM);

                                }
                            }
                            else
                            {

                                // Right half, top third: the net screen opens only when my_fb_id
                                // is something other than the literal text "null". Otherwise
                                // ActivateFacebook is called instead.
                                if (CurrentTouch.position.y > Screen.height * 0.66f)
                                {
                                    if (my_fb_id.Equals("null"))
                                    {
                                        ActivateFacebook();
                                    }
                                    else
                                    {
                                        ChangeState(state, GAME_NET);
                                    }
                                }
                                else if (CurrentTouch.position.y > Screen.height * 0.33f)
                                {

                                    // The middle third of the right half holds three toggles side
                                    // by side: below 68% of the width for steering, 68–78% for
                                    // shifting, and from 78% for the start tree.
                                    if (CurrentTouch.position.x < Screen.width * 0.68f)
                                    {
                                        // Each toggle flips its flag, saves it (1 for on, -1 for
                                        // off) and sets three labels: the full settings text plus
                                        // the short main-menu text and its background copy.
                                        if (racers[playerIndex].steering)
                                        {
                                            PlayerPrefs.SetInt("steer", -1);
                                            racers[playerIndex].steering = false;
                                            settings_steer.text = "OFF";
                                            main_setting_text[0].text = "OFF";
                                            main_setting_text_bg[0].text = "OFF";

                                            // steer_touched_off is set only when steering is
                                            // turned off. Nothing here clears it when steering is
                                            // turned back on, so it stays 1 once set.
                                            steer_touched_off = true;
                                            PlayerPrefs.SetInt("steer_touched_off", 1);
                                        }
                                        else
                                        {
                                            PlayerPrefs.SetInt("steer", 1);
                                            racers[playerIndex].steering = true;
                                            settings_steer.text = "ON";
                                            main_setting_text[0].text = "ON";
                                            main_setting_text_bg[0].text = "ON";
                                        }
                                    }
                                    else if (CurrentTouch.position.x < Screen.width * 0.78f)
                                    {
                                        // Shifting uses the same 1/-1 encoding. The main-menu
                                        // labels use the three-letter forms MAN and AUT.
                                        if (racers[playerIndex].automatic)
                                        {
                                            PlayerPrefs.SetInt("automatic", -1);
                                            racers[playerIndex].automatic = false;
                                            settings_shift.text = "MANUAL";
                                            main_setting_text[1].text = "MAN";
                                            main_setting_text_bg[1].text = "MAN";
                                        }
                                        else
                                        {
                                            PlayerPrefs.SetInt("automatic", 1);
                                            racers[playerIndex].automatic = true;
                                            settings_shift.text = "AUTO";
                                            main_setting_text[1].text = "AUT";
                                            main_setting_text_bg[1].text = "AUT";
                                        }
                                    }
                                    else
                                    {


                                        // The start tree is saved as 0 for standard and 1 for pro,
                                        // unlike the -1/1 encoding of the other two toggles.
                                        if (pro_tree)
                                        {
                                            PlayerPrefs.SetInt("tree_type", 0);
                                            pro_tree = false;
                                            settings_tree.text = "STANDARD";
                                            main_setting_text[2].text = "STD";
                                            main_setting_text_bg[2].text = "STD";
                                        }
                                        else
                                        {
                                            PlayerPrefs.SetInt("tree_type", 1);
                                            pro_tree = true;
                                            settings_tree.text = "PRO";
                                            main_setting_text[2].text = "PRO";
                                            main_setting_text_bg[2].text = "PRO";
                                        }


                                    }



                                }
                                else
                                {

                                    // The bottom third of the right half shows the standings, but
                                    // only when a Facebook id is set. Otherwise it calls
                                    // ActivateFacebook.
                                    if (!my_fb_id.Equals("null"))
                                    {
                                        // When got_rank is already true, DoStandings is skipped.
                                        // slide_rank is set in both cases.
                                        if (got_rank)
                                        {
                                            slide_rank = true;
                                        }
                                        else
                                        {
                                            DoStandings();

                                            slide_rank = true;
                                        }
                                    }
                                    else
                                    {
                                        ActivateFacebook();
                                    }

                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Handles taps on the challenge screen. The bottom tenth is a back strip. Above it, the lowest
    /// band up to 25% is the player's own challenge (slot 3), and three higher bands hold incoming
    /// challenges in slots 0, 1 and 2.
    /// </summary>
    void DoTouchScreen_Net()
    {
        if (Input.touchCount > 0)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                CurrentTouch = Input.GetTouch(i);


                // The strip is tested before the phase, so a touch in the bottom tenth never
                // reaches the slot logic. Only an ended tap in its left third returns to the main
                // menu.
                if (CurrentTouch.position.y < Screen.height * 0.1f)
                {
                    if (CurrentTouch.phase.Equals(TouchPhase.Ended))
                    {
                        if (CurrentTouch.position.x < Screen.width * 0.33f)
                        {
                            audio.PlayOneShot(blip);
                            ChangeState(state, GAME_MAIN);
                        }
                    }
                }
                else
                {

                    if (CurrentTouch.phase.Equals(TouchPhase.Ended))
                    {
                        // The own-challenge band is split into four quarter-width buttons: cancel
                        // an incoming accept, lower the wager, raise the wager, and go.
                        if (CurrentTouch.position.y < Screen.height * 0.25f)
                        {
                            if (CurrentTouch.position.x < Screen.width * 0.25f)
                            {
                                // net_game_rx[3] marks that an opponent has accepted the player's
                                // challenge. The left quarter rejects it: the flag clears, the
                                // opponent's name, time, image and decline labels are hidden, and
                                // the button reads STOP.
                                if (net_game_rx[3] == true)
                                {
                                    net_game_rx[3] = false;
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

                                    // The rejecting opponent's id is recorded in
                                    // accept_autodeny_list.
                                    accept_autodeny_list.Add(net_game_rx_net_id[3]);
                                }
                            }
                            else if (CurrentTouch.position.x > Screen.width * 0.25f && CurrentTouch.position.x < Screen.width * 0.5f)
                            {
                                // The wager can be changed by touch only while no challenge is
                                // being sent.
                                if (waiting_for_challenger == false)
                                {
                                    // Lowering wraps instead of going negative. For example, 500
                                    // minus 1000 gives -500, which is reset to 1000.
                                    net_game_custom_wager -= 1000;
                                    if (net_game_custom_wager < 0)
                                    {
                                        net_game_custom_wager = 1000;
                                    }
                                    net_game_wager[3].text = "WAGER $" + net_game_custom_wager;
                                    net_game_wager_bg[3].text = "WAGER $" + net_game_custom_wager;
                                }
                            }
                            else if (CurrentTouch.position.x > Screen.width * 0.5f && CurrentTouch.position.x < Screen.width * 0.75f)
                            {
                                if (waiting_for_challenger == false)
                                {
                                    // Raising is capped at the player's money. For example, with
                                    // money 2500 a wager of 2000 becomes 3000 and is cut back to
                                    // 2500.
                                    net_game_custom_wager += 1000;
                                    if (net_game_custom_wager > money)
                                    {
                                        net_game_custom_wager = money;
                                    }
                                    net_game_wager[3].text = "WAGER $" + net_game_custom_wager;
                                    net_game_wager_bg[3].text = "WAGER $" + net_game_custom_wager;
                                }
                            }
                            else
                            {
                                // The right quarter either starts the race with the opponent who
                                // accepted, or toggles sending the player's own challenge.
                                if (net_game_rx[3])
                                {
                                    accepting_accepted_challenge = true;
                                    // For the player's own challenge, net_race_id is the player's
                                    // own net_id. For accepted incoming challenges (slots 0–2) it
                                    // is the challenger's id. The final wager comes from the
                                    // accepting side's entry.
                                    net_race_id = net_id;
                                    opD_net_id = net_game_rx_net_id[3];
                                    net_final_wager = net_game_rx_wager[3];

                                    // A new Net is created for each race, its socket is set up
                                    // before connect is called, and only then does GoToNetRace
                                    // run.
                                    playnet = new Net();
                                    playnet.setupSocket(net_id);
                                    playnet.connect(net_id);
                                    GoToNetRace();
                                }
                                else
                                {
                                    // Toggles waiting_for_challenger, which also locks the wager
                                    // buttons. Both labels switch between STOP while sending and
                                    // SEND while idle.
                                    if (waiting_for_challenger == false)
                                    {
                                        waiting_for_challenger = true;
                                        net_challenge.text = "SENDING CHALLENGE";
                                        net_game_go[3].text = "STOP";
                                        net_game_go_bg[3].text = "STOP";
                                    }
                                    else
                                    {
                                        net_challenge.text = "CREATE A CHALLENGE";
                                        waiting_for_challenger = false;
                                        net_game_go[3].text = "SEND";
                                        net_game_go_bg[3].text = "SEND";
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Incoming challenges sit in three bands of 15% each: 72–87% for slot
                            // 0, 57–72% for slot 1 and 42–57% for slot 2. Taps from 25% to 42% of
                            // the height do nothing.
                            if (CurrentTouch.position.y > Screen.height * 0.72f)
                            {
                                // A touch above 87% enters the outer branch and then matches
                                // nothing, so the top of the screen does nothing. The middle half
                                // of each row (25–75% of the width) does nothing either.
                                if (CurrentTouch.position.y < Screen.height * 0.87f)
                                {
                                    if (CurrentTouch.position.x < Screen.width * 0.25f)
                                    {
                                        // The left quarter declines the challenge: the slot is
                                        // cleared, its panel hidden and the challenger's id
                                        // recorded in challenge_autodeny_list.
                                        if (net_game_rx[0] == true)
                                        {

                                            net_game_rx[0] = false;
                                            net_game_panel_go[0].SetActive(false);

                                            challenge_autodeny_list.Add(net_game_rx_net_id[0]);

                                            // If the declined slot was the one waiting for
                                            // acceptance, the pending acceptance is dropped too,
                                            // so accepting_challenge_number never points at a
                                            // hidden slot.
                                            if (accepting_challenge && accepting_challenge_number == 0)
                                            {
                                                accepting_challenge = false;
                                            }
                                        }
                                    }
                                    else if (CurrentTouch.position.x > Screen.width * 0.75f)
                                    {
                                        // Only one challenge can be pending acceptance at a time.
                                        // While one is pending, this button cancels it and resets
                                        // the label on the slot that was being accepted.
                                        if (accepting_challenge == true)
                                        {
                                            net_game_go[accepting_challenge_number].text = "RACE";
                                            net_game_go_bg[accepting_challenge_number].text = "RACE";
                                            accepting_challenge = false;
                                        }
                                        else
                                        {
                                            // Starting an acceptance keys the race to the
                                            // challenger's id and copies the challenger's offered
                                            // wager into net_game_custom_wager, replacing the
                                            // player's own wager value.
                                            if (net_game_rx[0] == true)
                                            {

                                                net_race_id = net_game_rx_net_id[0];
                                                opD_net_id = net_race_id;
                                                net_game_go[0].text = "WAIT";
                                                net_game_go_bg[0].text = "WAIT";
                                                accepting_challenge = true;
                                                accepting_challenge_number = 0;
                                                net_game_custom_wager = net_game_rx_wager[0];
                                            }
                                        }
                                    }
                                }
                            }
                            else if (CurrentTouch.position.y > Screen.height * 0.57f)
                            {
                                // The second row works like the first, with every array read at
                                // index 1.
                                if (CurrentTouch.position.y < Screen.height * 0.72f)
                                {
                                    if (CurrentTouch.position.x < Screen.width * 0.25f)
                                    {
                                        if (net_game_rx[1] == true)
                                        {

                                            net_game_rx[1] = false;
                                            net_game_panel_go[1].SetActive(false);
                                            challenge_autodeny_list.Add(net_game_rx_net_id[1]);
                                            if (accepting_challenge && accepting_challenge_number == 1)
                                            {
                                                accepting_challenge = false;
                                            }
                                        }
                                    }
                                    else if (CurrentTouch.position.x > Screen.width * 0.75f)
                                    {
                                        // Tapping a row's right button while any acceptance is
                                        // pending cancels that pending one, even if it sits on
                                        // another row, and resets that slot's label to RACE.
                                        if (accepting_challenge == true)
                                        {
                                            net_game_go[accepting_challenge_number].text = "RACE";
                                            net_game_go_bg[accepting_challenge_number].text = "RACE";
                                            accepting_challenge = false;
                                        }
                                        else
                                        {
                                            if (net_game_rx[1] == true)
                                            {
                                                net_race_id = net_game_rx_net_id[1];
                                                opD_net_id = net_race_id;
                                                net_game_go[1].text = "WAIT";
                                                net_game_go_bg[1].text = "WAIT";
                                                accepting_challenge = true;
                                                accepting_challenge_number = 1;
                                                net_game_custom_wager = net_game_rx_wager[1];
                                            }
                                        }
                                    }
                                }
                            }
                            else if (CurrentTouch.position.y > Screen.height * 0.42f)
                            {
                                // The third row works like the first, with every array read at
                                // index 2.
                                if (CurrentTouch.position.y < Screen.height * 0.57f)
                                {
                                    if (CurrentTouch.position.x < Screen.width * 0.25f)
                                    {
                                        if (net_game_rx[2] == true)
                                        {

                                            net_game_rx[2] = false;
                                            net_game_panel_go[2].SetActive(false);

                                            challenge_autodeny_list.Add(net_game_rx_net_id[2]);
                                            if (accepting_challenge && accepting_challenge_number == 2)
                                            {
                                                accepting_challenge = false;
                                            }
                                        }
                                    }
                                    else if (CurrentTouch.position.x > Screen.width * 0.75f)
                                    {
                                        if (accepting_challenge == true)
                                        {
                                            net_game_go[accepting_challenge_number].text = "RACE";
                                            net_game_go_bg[accepting_challenge_number].text = "RACE";
                                            accepting_challenge = false;
                                        }
                                        else
                                        {

                                            if (net_game_rx[2] == true)
                                            {


                                                net_race_id = net_game_rx_net_id[2];
                                                opD_net_id = net_race_id;
                                                net_game_go[2].text = "WAIT";
                                                net_game_go_bg[2].text = "WAIT";

                                                accepting_challenge = true;
                                                accepting_challenge_number = 2;
                                                net_game_custom_wager = net_game_rx_wager[2];
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Keyboard path for the own-challenge row: P acts like the go quarter, L lowers and M raises
    /// the wager with the same wrap and cap. Unlike the touch buttons, L and M do not check
    /// waiting_for_challenger. The keys are tested in the order P, L, M, and more than one can act
    /// in the same frame.
    /// </summary>
    void DoKeyStroke_Net()
    {
        if (Input.GetKeyUp(KeyCode.P))
        {

            if (net_game_rx[3] == true)
            {
                accepting_accepted_challenge = true;
                net_race_id = net_id;
                opD_net_id = net_game_rx_net_id[3];
                net_final_wager = net_game_rx_wager[3];


                playnet = new Net();
                playnet.setupSocket(net_id);
                playnet.connect(net_id);
                GoToNetRace();
            }
            else
            {
                if (waiting_for_challenger == false)
                {
                    waiting_for_challenger = true;
                    net_challenge.text = "SENDING CHALLENGE";
                    net_game_go[3].text = "STOP";
                    net_game_go_bg[3].text = "STOP";
                }
                else
                {
                    net_challenge.text = "CREATE A CHALLENGE";
                    waiting_for_challenger = false;
                    net_game_go[3].text = "SEND";
                    net_game_go_bg[3].text = "SEND";
                }
            }
        }
        if (Input.GetKeyUp(KeyCode.L))
        {
            // Same wrap as the touch button: a result below zero becomes 1000.
            net_game_custom_wager -= 1000;
            if (net_game_custom_wager < 0)
            {
                net_game_custom_wager = 1000;
            }
            net_game_wager[3].text = "WAGER $" + net_game_custom_wager;
            net_game_wager_bg[3].text = "WAGER $" + net_game_custom_wager;
        }
        if (Input.GetKeyUp(KeyCode.M))
        {
            // Same cap as the touch button: the wager never passes the current money after this
            // step.
            net_game_custom_wager += 1000;
            if (net_game_custom_wager > money)
            {
                net_game_custom_wager = money;
            }
            net_game_wager[3].text = "WAGER $" + net_game_custom_wager;
            net_game_wager_bg[3].text = "WAGER $" + net_game_custom_wager;
        }


    }
    /// <summary>
    /// Handles taps on the settings screen. An ended tap in the right third of the bottom tenth
    /// returns to the main menu, and ended taps higher up toggle one of the three stored settings.
    /// </summary>
    void DoTouchScreen_Settings()
    {

        if (Input.touchCount > 0)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                CurrentTouch = Input.GetTouch(i);
                // Touches in the bottom tenth never reach the toggles, whatever their x position
                // or phase.
                if (CurrentTouch.position.y < Screen.height * 0.1f)
                {
                    if (CurrentTouch.phase.Equals(TouchPhase.Ended))
                    {
                        if (CurrentTouch.position.x > Screen.width * 0.66f)
                        {
                            ChangeState(state, GAME_MAIN);
                        }
                    }
                }
                else
                {

                    if (CurrentTouch.phase.Equals(TouchPhase.Ended))
                    {
                        // The settings rows are stacked by height: above 75% toggles steering,
                        // 50–75% toggles shifting, and 25–50% toggles the start tree. Taps between
                        // 10% and 25% do nothing. Only the settings labels are updated here; the
                        // main-menu short labels follow when the screen is left.
                        if (CurrentTouch.position.y > Screen.height * 0.75f)
                        {

                            // The same -1/1 encoding is used as on the main menu, so either screen
                            // reads back the other's saved value.
                            if (racers[playerIndex].steering)
                            {
                                PlayerPrefs.SetInt("steer", -1);
                                racers[playerIndex].steering = false;
                                settings_steer.text = "OFF";
                            }
                            else
                            {
                                PlayerPrefs.SetInt("steer", 1);
                                racers[playerIndex].steering = true;
                                settings_steer.text = "ON";
                            }

                        }
                        else if (CurrentTouch.position.y > Screen.height * 0.5f)
                        {
                            if (racers[playerIndex].automatic)
                            {
                                PlayerPrefs.SetInt("automatic", -1);
                                racers[playerIndex].automatic = false;
                                settings_shift.text = "MANUAL";
                            }
                            else
                            {
                                PlayerPrefs.SetInt("automatic", 1);
                                racers[playerIndex].automatic = true;
                                settings_shift.text = "AUTO";
                            }
                        }
                        else if (CurrentTouch.position.y > Screen.height * 0.25f)
                        {

                            // The start tree keeps its 0/1 encoding here as well.
                            if (pro_tree)
                            {
                                PlayerPrefs.SetInt("tree_type", 0);
                                pro_tree = false;
                                settings_tree.text = "STANDARD";
                            }
                            else
                            {
                                PlayerPrefs.SetInt("tree_type", 1);
                                pro_tree = true;
                                settings_tree.text = "PRO";
                            }
                        }
                    }
                }
            }
        }
    }

}
