/*
 * Holds the per-frame driver and the race, ranking and showroom setup of a drag racing game.
 * Update moves money toward a pending amount in steps of up to 500, counts frames per second, and
 * then hands control to one update method chosen by state; each of those polls its own keyboard
 * and touch handlers. CreateTournament shuffles eight drivers into a bracket. GoToPractice,
 * GoToHeat and GoToNetRace each pick lane slots and opponent data, call StartRace, and then fill
 * the lane and race-over labels from the chosen slots. DoStandings fetches a ranking list over
 * HTTP into arrays that updateMain steps through. The showroom needs CreateShowRoom and
 * CreateShowRoomDragsters before EnableShowRoom, and ChangeShowroomDragsters builds further
 * classes the first time they are visited.
 */
using UnityEngine.SocialPlatforms;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Net.Sockets;
using System.IO;
using System.Net;
using System.Text;
using UnityEngine.Purchasing;


public partial class DragRaceGame : MonoBehaviour, IStoreListener
    {
    #region Webrequest calls
   

    /// <summary>
    /// Ranking is fetched only once; later calls reuse the cached arrays and fill the rows again
    /// from the first entry's profile.
    /// </summary>
    void DoStandings()
    {
        if (!got_rank)
        {

            HttpWebRequest webreq = (HttpWebRequest)WebRequest.Create("http://ranking.example:7880/drt/svlt/GetRank");
            // The body is form-encoded; won and lost come from this object's counters, while pct,
            // level and write are sent as fixed zeros.
            string params_to_send = "pct=0";

            params_to_send += "&fbid=" + my_fb_id;
            params_to_send += "&level=0";
            params_to_send += "&write=0";
            params_to_send += "&won=" + won;
            params_to_send += "&lost=" + lost;

            // ContentLength is taken from the encoded bytes, which under ASCII are one byte per
            // character, so it matches what is written to the request stream.
            byte[] paramBytes = Encoding.ASCII.GetBytes(params_to_send);

            webreq.Method = "POST";
            webreq.ContentType = "application/x-www-form-urlencoded";
            webreq.ContentLength = paramBytes.Length;

            // GetResponse blocks the calling frame until the server answers. A network failure
            // is caught by the empty catch below.
            try
            {
                using (Stream stream = webreq.GetRequestStream())
                {
                    stream.Write(paramBytes, 0, paramBytes.Length);
                }

                // The body is written and its stream closed before GetResponse is called; the
                // response is read to the end and closed before any parsing starts.
                HttpWebResponse webresp = (HttpWebResponse)webreq.GetResponse();
                string result = new StreamReader(webresp.GetResponseStream()).ReadToEnd();
                webresp.Close();
                // Only the section before the first "<~>" is used; within it entries are separated
                // by "!" and each entry's fields by "#", read in the order id, level, then a
                // fraction used for the percentage.
                string[] delim = { "<~>" };
                string[] standings = result.Split(delim, System.StringSplitOptions.None);
                string[] delim2 = { "!" };
                string[] individual_entries = standings[0].Split(delim2, System.StringSplitOptions.None);
                for (var i = 0; i < individual_entries.Length; i++)
                {
                    string[] delim3 = { "#" };
                    string[] parts = individual_entries[i].Split(delim3, System.StringSplitOptions.None);
                    // Each entry fills the same index of the three standings arrays, so a shorter
                    // reply leaves earlier values in the higher slots; a malformed entry throws,
                    // and the catch keeps whatever rows were filled before it.
                    main_standings_fbid[i] = parts[0];
                    // The fraction is scaled to thousandths to choose the format: for 0.4567,
                    // pct_int is 456, pct1 is 45 and pct2 is 456 - 450 = 6, giving "45.6%"; a
                    // value of 1.0 or more gives 1000 or more and prints "100%".
                    var pct_int = (int)(float.Parse(parts[2], System.Globalization.CultureInfo.InvariantCulture) * 1000);
                    if (pct_int < 1000)
                    {
                        var pct1 = (int)(float.Parse(parts[2], System.Globalization.CultureInfo.InvariantCulture) * 100);
                        var pct2 = (int)(float.Parse(parts[2], System.Globalization.CultureInfo.InvariantCulture) * 1000) - (pct1 * 10);
                        main_standings_pct[i] = "" + pct1 + "." + pct2 + "%";
                    }
                    else
                    {
                        main_standings_pct[i] = "100%";
                    }
                    main_standings_level[i] = int.Parse(parts[1]);
                    // Moving i past the bound after index 9 ends the loop, so at most ten entries,
                    // indices 0 to 9, are stored.
                    if (i > 8) { i = 2000; }
                }
            }
            catch
            {
            }
        }
        else
        {

        }

        // Both counters return to zero and the profile for entry 0 is requested at once;
        // updateMain requests later entries through go_get_next_standing and standings_next_name.
        standings_next_name = standings_next_pic = 0;
        SetRankFBStuff(main_standings_fbid[0]);

    }

    #endregion



    #region Menu functions



    /// <summary>
    /// Scales a size in proportion to screen width. The float cast keeps the fraction: on a
    /// 1128-pixel-wide screen the factor is 1.5 and s = 20 gives 30, where integer division would
    /// give a factor of 1 and a result of 20. The result is truncated toward zero.
    /// </summary>
    int GetScaledFontSize(int s)
    {
        return (int)(s * ((float)Screen.width / 752));
    }


    /// <summary>
    /// Builds a fresh racer object for one lane and stores its GameObject, controller and
    /// AudioSource at index lane of the three parallel arrays. Only the player's own dragster has
    /// sound on. The racer is marked as not a menu car, configured, and then hidden, so it stays
    /// out of view until other code shows it.
    /// </summary>
    void LoadDragster(int dC, int dI, int lane, bool this_is_myD)
    {
        DragsterObjects[lane] = new GameObject("dragster~" + lane);
        racers[lane] = DragsterObjects[lane].AddComponent<DragsterController>();
        DragsterAudio[lane] = DragsterObjects[lane].AddComponent<AudioSource>();
        if (this_is_myD)
        {
            racers[lane].sound = true;

        }
        else
        {
            racers[lane].sound = false;
        }

        racers[lane].lane = lane;

        racers[lane].DragsterClass = dC;
        racers[lane].DragsterIndex = dI;
        racers[lane].menu = false;
        racers[lane].SetDragster(1);
        racers[lane].Hide();

    }

    /// <summary>
    /// Builds the single menu dragster from the player's current MyClass and MyDragsterIndex,
    /// silent and in lane 0. running is cleared after LoadDragster so the car stands still.
    /// </summary>
    void LoadMenuDragster(int dC, int dI)
    {
        menudrs_go = new GameObject("menu_dragster");
        menudrs = menudrs_go.AddComponent<DragsterController>();
        menudra = menudrs_go.AddComponent<AudioSource>();
        menudrs.sound = false;
        menudrs.lane = 0;

        menudrs.DragsterClass = MyClass;
        menudrs.DragsterIndex = MyDragsterIndex;
        menudrs.LoadDragster(true);
        menudrs.running = false;
    }

    #endregion Menu functions

    #region Bracket and net functions





    void CreateTournament()//starts everything for tournament
    {
        // Round, the race-over flag, the race choice and the camera start values are reset on
        // every call, whether or not a new bracket is drawn.
        round = 1;
        race_over = false;
        this_race = next_race;
        cam_start_radius = CAMERA_START_RADIUS;
        cam_start_angle = CAMERA_START_ANGLE;
        cam_start = new Vector3(0, CAMERA_START_Y, 0);


        // Only a new race draws a fresh bracket; otherwise the existing pairings are kept and only
        // the venue is rebuilt.
        if (new_race)
        {
            bool next_is_me = false;
            show_bracket = true;
            count_bracket_time = true;
            bracket_time = time_to_next_race[0];

            int[] n = { 0, 1, 2, 3, 4, 5, 6, 7 };

            //fisher-yates shuffle the pairings.
            for (int i = n.Length - 1; i > 0; i--)
            {
                // Random.Range with int arguments excludes the upper bound, so i + 1 lets j equal
                // i and every ordering of the eight drivers is equally likely.
                int j = UnityEngine.Random.Range(0, i + 1);
                int hold = n[i];
                n[i] = n[j];
                n[j] = hold;

            }

            // Positions pair up as (0,1), (2,3) and so on. If the player sits at an odd i, the
            // opponent is the entry just before; if at an even i, next_is_me makes the following
            // iteration record the entry after. Example: with n = {3, 5, ...} and myIndex 5, the
            // player gets position 1, bracket 0, slot 0 and opponent 3. With myIndex 3 the player
            // gets position 0 and slot 1, and opponent 5 is set on the next pass.
            for (int i = 0; i < 8; i++)
            {
                tourn[0][i] = n[i];
                if (next_is_me)
                {
                    next_is_me = false;
                    my_opponent = n[i];

                }
                if (n[i] == myIndex)//got the driver I'm looking for
                {
                    my_tournament_position = i;
                    // Integer division maps positions 0-1 to bracket 0, 2-3 to bracket 1, and so
                    // on.
                    my_last_bracket = i / 2;

                    if (i % 2 > 0)//i'm in an odd position
                    {
                        myD_to_set_in_goToRace = 0;
                        opD_to_set_in_goToRace = 1;
                        my_opponent = tourn[0][i - 1];
                    }
                    else
                    {
                        myD_to_set_in_goToRace = 1;
                        opD_to_set_in_goToRace = 0;
                        next_is_me = true;
                    }
                }
            }

            // Each position's pairing and a zeroed point total are written to PlayerPrefs under
            // keys such as "tourn[0][3]" and "race_points[0][3]".
            for (int i = 0; i < 8; i++)//record tournament positions
            {
                PlayerPrefs.SetInt("tourn[0][" + i + "]", tourn[0][i]);
                race_points[0][i] = 0;
                PlayerPrefs.SetInt("race_points[0][" + i + "]", 0);
            }
            // The bracket display is recentred and cleared before names are filled in for round
            // index round - 1, which is 0 here.
            BracketCenter();
            BracketClear();
            BracketSetName(round - 1);


        }

        // CreateVenue runs after venue is set to this_race, on both the new-race and the
        // existing-bracket paths.
        venue = this_race;
        CreateVenue();
    }


    void GoToPractice()
    {
        print("gotopractice");
        round = 1;
        // The venue is built and the practice and net_race flags are set before StartRace, so
        // StartRace runs with practice true and net_race false.
        CreateVenue();
        practice = true;
        net_race = false;
        StartRace();

        // Practice has one car, so only the player's own lane picture and name are shown.
        // playerIndex 0 uses the lane2 widgets, which matches GoToNetRace and GoToHeat, where slot
        // 0 puts the player in lane2.
        if (playerIndex == 0)
        {

            lane1_img.enabled = false;
            lane2_img.enabled = true;
            // The social profile picture is used once fb_img_set is true; otherwise the stock
            // picture named by player_img_string for myIndex is loaded from Resources.
            if (fb_img_set)
            {
                lane2_img.texture = driver_img.texture;
            }
            else
            {
                lane2_img.texture = Resources.Load("Texture/Players/" + player_img_string[myIndex]) as Texture;
            }
            lane1_name.enabled = false;
            lane2_name.enabled = true;
            lane2_name.text = players[myIndex];
            lane1_name_bg.enabled = false;
            lane2_name_bg.enabled = true;
            lane2_name_bg.text = players[myIndex];

        }
        else
        {
            if (fb_img_set)
            {
                lane1_img.texture = driver_img.texture;
            }
            else
            {
                lane1_img.texture = Resources.Load("Texture/Players/" + player_img_string[myIndex]) as Texture;
            }
            lane1_img.enabled = true;
            lane2_img.enabled = false;
            lane1_name.enabled = true;
            lane1_name.text = players[myIndex];
            lane2_name.enabled = false;
            lane1_name_bg.enabled = true;
            lane1_name_bg.text = players[myIndex];
            lane2_name_bg.enabled = false;
        }



        // The race-over panel shows only its first entry, with the player's picture taken from
        // whichever lane carried it. Exit and again are enabled here, while the heat and net race
        // paths disable both.
        lane1_race_over_img.texture = playerIndex == 0 ? lane2_img.texture : lane1_img.texture;
        lane2_race_over_img.enabled = false;
        lane1_race_over_name.text = players[myIndex];
        lane2_race_over_name.enabled = false;

        race_over_exit.enabled = true;
        race_over_again.enabled = true;



    }




    void GoToNetRace()
    {
        print("gotonetrace");

        playnet_not_received_holddown = 7;
        CreateVenue();
        net_race = true;
        practice = false;
        // Lanes come from comparing the two network ids: the lower id takes slot 1 and the higher
        // takes slot 0, so two clients with different ids end up in opposite slots.
        if (net_id < opD_net_id)
        {
            myD_to_set_in_goToRace = 1;
            opD_to_set_in_goToRace = 0;
        }
        else
        {
            myD_to_set_in_goToRace = 0;
            opD_to_set_in_goToRace = 1;
        }
        // The opponent's class and index are copied from the net game values before StartRace is
        // called.
        op_dC = net_game_op_dC;
        op_dI = net_game_op_dI;
        StartRace();




        // Slot 0 puts the opponent in the lane1 widgets and the player in lane2; slot 1 is the
        // mirror. The race-over pictures copy the lane textures just set, so they must be assigned
        // after them.
        if (myD_to_set_in_goToRace == 0)
        {

            lane1_img.texture = opD_texture;
            lane2_img.texture = driver_img.texture;
            lane1_name.text = opD_name;
            lane2_name.text = players[myIndex];
            lane1_name_bg.text = opD_name;
            lane2_name_bg.text = players[myIndex];

            lane1_race_over_img.texture = lane1_img.texture;
            lane2_race_over_img.texture = lane2_img.texture;
            lane1_race_over_name.text = opD_name;
            lane2_race_over_name.text = players[myIndex];
        }
        else
        {

            lane1_img.texture = driver_img.texture;
            lane2_img.texture = opD_texture;
            lane1_name.text = players[myIndex];
            lane2_name.text = opD_name;
            lane1_name_bg.text = players[myIndex];
            lane2_name_bg.text = opD_name;

            lane1_race_over_img.texture = lane1_img.texture;
            lane2_race_over_img.texture = lane2_img.texture;
            lane1_race_over_name.text = players[myIndex];
            lane2_race_over_name.text = opD_name;
        }



        lane2_race_over_img.enabled = true;
        race_over_exit.enabled = false;
        race_over_again.enabled = false;


        // The wager becomes a negative pending amount that Update drains in steps of up to 500; a
        // wager of 1200 removes 500, 500 and then 200 over three frames. += keeps any amount
        // already pending. ChangeState then moves to GAME_PLAY.
        money_add = true;
        money_to_add += -1 * net_final_wager;
        ChangeState(state, GAME_PLAY);
    }

    void GoToHeat()
    {
        print("gotoheat");
        practice = false;
        net_race = false;
        // The opponent's dragster class and index come from the bracket opponent's entries in
        // plr_ride_class and plr_ride_index and are set before StartRace. Unlike GoToNetRace, this
        // path builds no venue, takes no wager and does not change state.
        op_dC = plr_ride_class[my_opponent];
        op_dI = plr_ride_index[my_opponent];
        StartRace();
        if (myD_to_set_in_goToRace == 0)
        {
            lane1_img.enabled = true;
            lane2_img.enabled = true;
            // The opponent always uses a stock picture from Resources; only the player's lane can
            // show the social picture.
            lane1_img.texture = Resources.Load("Texture/Players/" + player_img_string[my_opponent]) as Texture;
            if (fb_img_set)
            {
                lane2_img.texture = driver_img.texture;
            }
            else
            {
                lane2_img.texture = Resources.Load("Texture/Players/" + player_img_string[myIndex]) as Texture;
            }
            lane1_name.text = players[my_opponent];
            lane2_name.text = players[myIndex];
            lane1_name_bg.text = players[my_opponent];
            lane2_name_bg.text = players[myIndex];
            lane1_race_over_img.texture = lane1_img.texture;
            lane2_race_over_img.texture = lane2_img.texture;
            lane1_race_over_name.text = players[my_opponent];
            lane2_race_over_name.text = players[myIndex];
        }
        else
        {
            lane1_img.enabled = true;
            lane2_img.enabled = true;
            if (fb_img_set)
            {
                lane1_img.texture = driver_img.texture;
            }
            else
            {
                lane1_img.texture = Resources.Load("Texture/Players/" + player_img_string[myIndex]) as Texture;
            }
            lane2_img.texture = Resources.Load("Texture/Players/" + player_img_string[my_opponent]) as Texture;
            lane1_name.text = players[myIndex];
            lane2_name.text = players[my_opponent];
            lane1_name_bg.text = players[myIndex];
            lane2_name_bg.text = players[my_opponent];
            lane1_race_over_img.texture = lane1_img.texture;
            lane2_race_over_img.texture = lane2_img.texture;
            lane1_race_over_name.text = players[myIndex];
            lane2_race_over_name.text = players[my_opponent];
        }

        lane2_race_over_img.enabled = true;
        race_over_exit.enabled = false;
        race_over_again.enabled = false;
    }

    void SetTimeOfDay()
    {
        // PlayerLight intensity is set first, which also undoes the 0 that ChangeShowroomDragsters
        // can leave on it.
        PlayerLight.intensity = 3.3f;
        // Rounds below 3 use the venue's own skybox, a sun angle from tod_rotation indexed
        // directly by round, and hard sun shadows. From round 3 on, a night skybox is used, the
        // sun drops to 0.5, ambient light goes to 0, and only PlayerLight casts soft shadows.
        if (round < 3)
        {
            RenderSettings.skybox = Resources.Load("Materials/" + skybox_texture_string[skybox_type[this_race]]) as Material;
            DirectionalLight.transform.rotation = Quaternion.Euler(tod_rotation[round]);

            DirectionalLight.intensity = 1;
            RenderSettings.ambientIntensity = 0.43f;
            DirectionalLight.shadows = LightShadows.Hard;
            PlayerLight.shadows = LightShadows.None;
        }
        else
        {
            RenderSettings.skybox = Resources.Load("Materials/nightskybox") as Material;
            DirectionalLight.intensity = 0.5f;
            RenderSettings.ambientIntensity = 0;
            DirectionalLight.shadows = LightShadows.None;
            PlayerLight.shadows = LightShadows.Soft;
        }
    }

    #endregion Bracket and net functions

    #region Update and updates

    // Update is called once per frame
    void Update()
    {

        //display money
        if (money_add)
        {
            // The pending amount is applied in steps of at most 500 per frame, with a sound on
            // each step. For +1200 the steps are +500, +500 and then +200, and the last step also
            // clears money_add and saves. For exactly +1000 the second step reaches 0 and saves,
            // but money_add stays true until the zero branch clears it on the next frame.
            if (money_to_add > 0)
            {
                audio.PlayOneShot(money_ad);
                if (money_to_add > 499)
                {
                    money += 500;
                    money_to_add -= 500;
                    if (money_to_add == 0)
                    {
                        PlayerPrefs.SetInt("m", money);
                    }
                }
                else
                {
                    money += money_to_add;
                    money_to_add = 0;
                    money_add = false;
                    PlayerPrefs.SetInt("m", money);
                }
            }
            else
            if (money_to_add < 0)
            {
                // Losses mirror gains, but money is clamped at 0. Once money reaches 0 or below,
                // both money and the pending amount are zeroed and saved, and the rest of the loss
                // is dropped.
                audio.PlayOneShot(money_rm);
                if (money_to_add < -499)
                {
                    money -= 500;
                    money_to_add += 500;
                    if (money_to_add == 0)
                    {
                        PlayerPrefs.SetInt("m", money);
                    }
                    if (money <= 0)
                    {
                        money = 0;
                        money_to_add = 0;
                        PlayerPrefs.SetInt("m", money);
                    }
                }
                else
                {
                    money += money_to_add;
                    money_to_add = 0;
                    money_add = false;
                    PlayerPrefs.SetInt("m", money);
                    if (money <= 0)
                    {
                        money = 0;
                        money_to_add = 0;
                        PlayerPrefs.SetInt("m", money);
                    }
                }
            }
            else
            {//money_to-add==0
                money_add = false;
            }

            // All four money labels are refreshed on every frame the counter runs, including the
            // frame that clears money_add.
            money_text.text = "$" + money.ToString();
            money_text_bg.text = "$" + money.ToString();
            money_play.text = "$" + money.ToString();
            money_play_bg.text = "$" + money.ToString();
        }


        // Frames are counted until more than one second has passed. fps_total then holds that
        // count, and both counters restart from zero, dropping any leftover fraction of a second.
        timeAmt += Time.deltaTime;
        fps += 1;
        if (timeAmt > 1)
        {
            fps_total = fps;
            fps = 0;
            timeAmt = 0;
        }

        // Each state value from 0 to 8 selects one screen's update method; any other value runs
        // none of them.
        switch (state)
        {
            case 0:
                {
                    updatePlay();
                    break;
                }
            case 1:
                {
                    updateBracket();
                    break;
                }
            case 2:
                {
                    updateSeason();
                    break;
                }
            case 3:
                {
                    updateShop();
                    break;
                }
            case 4:
                {
                    updateNet();
                    break;
                }
            case 5:
                {
                    updateShowRoom();
                    break;
                }
            case 6:
                {
                    updatePit();
                    break;
                }
            case 7:
                {
                    updateSettings();
                    break;
                }
            case 8:
                {
                    updateMain();
                    break;
                }
        }

    }

    void updateMain()
    {
        try
        {
            // Auto practice pays 15000 once the stored start time is old enough: 3600 seconds for
            // type 2 and 900 seconds for type 4. Deleting the type key stops the reward from being
            // paid again.
            if (PlayerPrefs.GetInt("auto_practice_type", -1) == 2)
            {
                // Times are UTC seconds since the Unix epoch. If no start time is stored, the
                // default is now, so the difference is 0 and nothing is paid. A stored value that
                // fails to parse throws, and the empty catch skips the check for that frame.
                double theTime = System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds;
                double startTime = double.Parse(PlayerPrefs.GetString("auto_practice_time", theTime.ToString()));

                if ((theTime - startTime) >= 3600)
                {
                    money_add = true;
                    money_to_add += 15000;
                    PlayerPrefs.DeleteKey("auto_practice_type");
                }
            }
            else
            {
                if (PlayerPrefs.GetInt("auto_practice_type", -1) == 4)
                {
                    double theTime = System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds;
                    double startTime = double.Parse(PlayerPrefs.GetString("auto_practice_time", theTime.ToString()));

                    if ((theTime - startTime) >= 900)
                    {
                        money_add = true;
                        money_to_add += 15000;
                        PlayerPrefs.DeleteKey("auto_practice_type");
                    }
                }
            }
        }
        catch
        {
        }
        if (main_slide_in && !show_sponsors_are_interested && !show_sponsor_achieved)
        {
            // The slide speed decays by 7% per frame, for example 30, then 27.9, then 25.95, so
            // the plates ease in. When main_left_x reaches -176 or more, the slide ends and the
            // rate returns to 30 for the next slide.
            main_rate *= .93f;
            if (main_left_x < -176)
            {
                main_left_x += main_rate;
                main_right_x -= main_rate;
            }
            else
            {
                main_slide_in = false;
                main_rate = 30;
            }

            // The left plates follow main_left_x, with plates 2 and 7 offset by +59 and -103, and
            // the right plates follow main_right_x.
            main_plate_rt[0].anchoredPosition = new Vector2(main_left_x, main_plate_rt[0].anchoredPosition.y);
            main_plate_rt[1].anchoredPosition = new Vector2(main_left_x, main_plate_rt[1].anchoredPosition.y);
            main_plate_rt[2].anchoredPosition = new Vector2(main_left_x + 59, main_plate_rt[2].anchoredPosition.y);
            main_plate_rt[3].anchoredPosition = new Vector2(main_right_x, main_plate_rt[3].anchoredPosition.y);
            main_plate_rt[4].anchoredPosition = new Vector2(main_right_x, main_plate_rt[4].anchoredPosition.y);
            main_plate_rt[5].anchoredPosition = new Vector2(main_right_x, main_plate_rt[5].anchoredPosition.y);
            main_plate_rt[6].anchoredPosition = new Vector2(main_right_x, main_plate_rt[6].anchoredPosition.y);
            main_plate_rt[7].anchoredPosition = new Vector2(main_left_x - 103, main_plate_rt[7].anchoredPosition.y);
        }
        else
            if (show_sponsors_are_interested || show_sponsor_achieved)
        {
            // While either sponsor popup is shown, the slide does not advance, but the plates are
            // still held at their current positions.
            main_plate_rt[0].anchoredPosition = new Vector2(main_left_x, main_plate_rt[0].anchoredPosition.y);
            main_plate_rt[1].anchoredPosition = new Vector2(main_left_x, main_plate_rt[1].anchoredPosition.y);
            main_plate_rt[2].anchoredPosition = new Vector2(main_left_x + 59, main_plate_rt[2].anchoredPosition.y);
            main_plate_rt[3].anchoredPosition = new Vector2(main_right_x, main_plate_rt[3].anchoredPosition.y);
            main_plate_rt[4].anchoredPosition = new Vector2(main_right_x, main_plate_rt[4].anchoredPosition.y);
            main_plate_rt[5].anchoredPosition = new Vector2(main_right_x, main_plate_rt[5].anchoredPosition.y);
            main_plate_rt[6].anchoredPosition = new Vector2(main_right_x, main_plate_rt[6].anchoredPosition.y);
            main_plate_rt[7].anchoredPosition = new Vector2(main_left_x - 103, main_plate_rt[7].anchoredPosition.y);

        }



        // The standings heading moves 20 units per frame between -657 and -195 and then snaps to
        // the exact end value. slide_rank_in flips at each end, so the next trigger moves the
        // heading the other way.
        if (slide_rank)
        {

            if (slide_rank_in)
            {
                if (standings_x_loc < -195)
                {
                    standings_x_loc += 20;
                    standings_heading_rt.anchoredPosition = new Vector2(standings_x_loc, standings_heading_rt.anchoredPosition.y);
                }
                else
                {
                    standings_x_loc = -195;
                    standings_heading_rt.anchoredPosition = new Vector2(standings_x_loc, standings_heading_rt.anchoredPosition.y);
                    slide_rank = false;
                    slide_rank_in = false;
                }
            }
            else
            {
                if (standings_x_loc > -657)
                {
                    standings_x_loc -= 20;
                    standings_heading_rt.anchoredPosition = new Vector2(standings_x_loc, standings_heading_rt.anchoredPosition.y);
                }
                else
                {
                    standings_x_loc = -657;
                    standings_heading_rt.anchoredPosition = new Vector2(standings_x_loc, standings_heading_rt.anchoredPosition.y);
                    slide_rank = false;
                    slide_rank_in = true;
                }
            }
        }

        // The flag is cleared before the profile at standings_next_name is loaded, so each request
        // runs once.
        if (go_get_next_standing)
        {
            go_get_next_standing = false;
            SetRankFBStuff(main_standings_fbid[standings_next_name]);
        }

        DoKeyStroke_Main();

        DoTouchScreen_Main();
    }


    void updateSettings()
    {
        DoKeyStroke_Settings();

        DoTouchScreen_Settings();

    }

    void updatePit()
    {
        // The repair timer and the bracket timer advance only when the pit was not entered from
        // practice.
        if (!in_pit_from_practice)
        {
            if (repair_timer > 0) { repair_timer -= Time.deltaTime; }
            updateBracketTimer();
        }
        DoKeyStroke_Pit();
        DoTouchScreen_Pit();
        if (filling_nitrous)
        {
            // Filling is geometric: the amount is raised to at least 0.1 and grows 1.8% per frame,
            // so starting from 0.1 it takes about 130 frames to pass 1. The gauge needle turns
            // amount × 180 degrees, which is half a turn when full.
            if (racers[playerIndex].nitrous_amount < .1f) { racers[playerIndex].nitrous_amount = .1f; }
            racers[playerIndex].nitrous_amount *= 1.018f;
            if (racers[playerIndex].nitrous_amount < 1)
            {
                pit_condition_amt[4] = racers[playerIndex].nitrous_amount;
                pit_condition_gauge_needle[4].transform.rotation = Quaternion.Euler(new Vector3(0, 0, pit_condition_amt[4] * 180.0f));
            }
            // Once past 1, the amount is clamped to 1, stored in PlayerPrefs, and filling stops;
            // partial amounts are not saved.
            if (racers[playerIndex].nitrous_amount > 1)
            {
                racers[playerIndex].nitrous_amount = 1;
                PlayerPrefs.SetFloat("nitrous_amount", 1);
                filling_nitrous = false;
                pit_condition_amt[4] = 1;
                pit_condition_gauge_needle[4].transform.rotation = Quaternion.Euler(new Vector3(0, 0, pit_condition_amt[4] * 180.0f));
            }
        }
    }

    void CreateShowRoom()
    {
        showroom_ui.enabled = true;
        // The floor and wall are instantiated at the origin, and each gets a new material using
        // the Mobile/Bumped Specular shader and a texture from Resources.
        showroom_floor = Instantiate(Resources.Load("showroom_floor"), new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0)) as GameObject;

        showroom_floor_mr = showroom_floor.GetComponentInChildren<MeshRenderer>();
        showroom_floor_mr.sharedMaterial = new Material(Shader.Find("Mobile/Bumped Specular"));
        showroom_floor_mr.material.mainTexture = Resources.Load("Texture/showroom_floor") as Texture;

        showroom_wall = Instantiate(Resources.Load("showroom_wall"), new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0)) as GameObject;
        showroom_wall_mr = showroom_wall.GetComponentInChildren<MeshRenderer>();
        showroom_wall_mr.sharedMaterial = new Material(Shader.Find("Mobile/Bumped Specular"));
        showroom_wall_mr.material.mainTexture = Resources.Load("Texture/showroom_wall") as Texture;

        // Each of the three slots of class showroom_dC gets one of three button states. A bought
        // dragster shows its sale price with OK if it is the one in use, or LOAD otherwise. One
        // not bought but affordable shows BUY, and one not affordable hides the button. Ownership
        // is a PlayerPrefs key such as "dr_bought[1][2]" equal to 1.
        for (int i = 0; i < 3; i++)
        {
            showroom_name[i].text = DLib.showroom_name[showroom_dC][i];
            if (PlayerPrefs.GetInt("dr_bought[" + showroom_dC + "][" + i + "]", -1) == 1)
            {
                showroom_cost[i].text = "$" + CheckDRSalePrice(showroom_dC, i);
                showroom_action[i].enabled = true;
                if (MyClass == showroom_dC && MyDragsterIndex == i)
                {
                    showroom_action_text[i].text = "OK";
                    showroom_sell[i].enabled = false;
                    showroom_sell_text[i].enabled = false;
                }
                else
                {
                    showroom_action_text[i].text = "LOAD";
                }
                showroom_action[i].color = new Color(1, 0.79f, 0.79f, 1);
            }
            else
            if (money >= DLib.showroom_cost[showroom_dC][i])
            {
                showroom_cost[i].text = "$" + DLib.showroom_cost[showroom_dC][i];
                showroom_action[i].enabled = true;
                showroom_action_text[i].text = "BUY";
                showroom_action[i].color = new Color(0.08f, 0.79f, 0.5f, 1);
                showroom_sell[i].enabled = false;
                showroom_sell_text[i].enabled = false;
            }
            else
            {

                showroom_cost[i].text = "$" + DLib.showroom_cost[showroom_dC][i];
                showroom_action[i].enabled = false;
                showroom_action_text[i].text = string.Empty;
                showroom_action[i].color = new Color(1, 0.34f, 0.34f, 1);
                showroom_sell[i].enabled = false;
                showroom_sell_text[i].enabled = false;
            }
        }
        // The showroom is built hidden. DisableShowRoom skips the dragsters while
        // created_showroom_dragsters is false, so this can run before CreateShowRoomDragsters.
        DisableShowRoom();
    }

    void CreateShowRoomDragsters()
    {
        // Every class gets three empty slots, but only the player's class is built now.
        // showroomdrs_created records which classes hold objects, so ChangeShowroomDragsters can
        // build the rest when they are first visited.
        for (int i = 0; i < showroom_dragster.Length; i++)
        {
            showroom_dragster[i] = new GameObject[3];
            showroomdrs[i] = new DragsterController[3];
            showroomdra[i] = new AudioSource[3];
            if (i == MyClass)
            {
                showroomdrs_created[i] = true;
                for (int j = 0; j < 3; j++)
                {
                    showroom_dragster[i][j] = new GameObject("showroom_dragster[" + i + "][" + j + "]");
                    showroomdrs[i][j] = showroom_dragster[i][j].AddComponent<DragsterController>();
                    showroomdrs[i][j].sound = false;
                    showroomdra[i][j] = showroom_dragster[i][j].AddComponent<AudioSource>();

                    showroom_dC = MyClass;
                    showroomdrs[i][j].DragsterClass = MyClass;
                    showroomdrs[i][j].DragsterIndex = j;


                    // Each dragster is placed at the fixed showroom position for its class and
                    // slot, stopped, given updated wheels, and then hidden until EnableShowRoom
                    // shows it.
                    showroomdrs[i][j].SetDragster(3);

                    showroomdrs[i][j].DragsterObject.transform.position = DLib.showroomdrs_pos[showroom_dC][j];

                    showroomdrs[i][j].running = false;

                    showroomdrs[i][j].updateWheels();

                    showroomdrs[i][j].Hide();



                }
            }
            else
            {
                showroomdrs_created[i] = false;
            }

        }
        // Set last, so DisableShowRoom only touches showroomdrs entries after they exist.
        created_showroom_dragsters = true;
    }

    /// <summary>
    /// dir is 1 for the next class, -1 for the previous and 0 to refresh the current one. With 0,
    /// nothing is hidden or shown; only the lighting, notice and labels are updated, and the class
    /// is built if it is missing.
    /// </summary>
    void ChangeShowroomDragsters(int dir)
    {

        //remove current dragsters
        if (dir != 0)
        {
            for (int i = 0; i < 3; i++)
            {
                showroomdrs[showroom_dC][i].Hide();
            }
        }
        //increase/decrease index
        if (dir == 1)
        {
            showroom_dC++;
        }
        else if (dir == -1)
        {
            showroom_dC--;
        }

        //wrap index

        if (showroom_dC >= DLib.model_type.Length)
        {
            // The index wraps across DLib.model_type.Length classes: with 5 classes, stepping
            // forward from 4 gives 0 and stepping back from 0 gives 4.
            showroom_dC = 0;
        }
        else if (showroom_dC < 0)
        {
            showroom_dC = DLib.model_type.Length - 1;
        }

        // Unless ads_stopped is set, classes above index 2 are shown darkened with the no-ads
        // notice; other classes get the normal showroom lighting.
        if (!ads_stopped && showroom_dC > 2)
        {
            DirectionalLight.intensity = .6f;
            RenderSettings.ambientIntensity = 0;
            PlayerLight.intensity = 0;
            showroom_no_ads.enabled = true;
            showroom_no_ads_text.enabled = true;
        }
        else
        {
            DirectionalLight.intensity = 1;
            RenderSettings.ambientIntensity = 0.43f;
            PlayerLight.intensity = 3.3f;
            showroom_no_ads.enabled = false;
            showroom_no_ads_text.enabled = false;
        }
        // A class visited for the first time is built here, and its dragsters go through neither
        // Hide nor MenuShow. Only classes built earlier take the MenuShow path below.
        if (!showroomdrs_created[showroom_dC])
        {
            for (int i = 0; i < 3; i++)
            {
                showroomdrs_created[showroom_dC] = true;
                showroom_dragster[showroom_dC][i] = new GameObject("showroom_dragster[" + showroom_dC + "][" + i + "]");
                showroomdrs[showroom_dC][i] = showroom_dragster[showroom_dC][i].AddComponent<DragsterController>();
                showroomdrs[showroom_dC][i].sound = false;
                showroomdra[showroom_dC][i] = showroom_dragster[showroom_dC][i].AddComponent<AudioSource>();

                showroomdrs[showroom_dC][i].DragsterClass = showroom_dC;
                showroomdrs[showroom_dC][i].DragsterIndex = i;


                showroomdrs[showroom_dC][i].SetDragster(3);

                showroomdrs[showroom_dC][i].DragsterObject.transform.position = DLib.showroomdrs_pos[showroom_dC][i];

                showroomdrs[showroom_dC][i].running = false;

                showroomdrs[showroom_dC][i].updateWheels();

            }

            //create new dragsters as needed

        }
        else
        {
            if (dir != 0)
            {
                //show current dragsters
                for (int i = 0; i < 3; i++)
                {
                    showroomdrs[showroom_dC][i].MenuShow();
                }
            }
        }
        // Button states follow the same rules as in CreateShowRoom and use the money on hand at
        // the time of the call.
        for (int i = 0; i < 3; i++)
        {
            showroom_name[i].text = DLib.showroom_name[showroom_dC][i];
            if (PlayerPrefs.GetInt("dr_bought[" + showroom_dC + "][" + i + "]", -1) == 1)
            {
                showroom_cost[i].text = "$" + CheckDRSalePrice(showroom_dC, i);
                showroom_action[i].enabled = true;
                if (MyClass == showroom_dC && MyDragsterIndex == i)
                {
                    showroom_action_text[i].text = "OK";
                    showroom_sell[i].enabled = false;
                    showroom_sell_text[i].enabled = false;
                }
                else
                {
                    showroom_action_text[i].text = "LOAD";
                }
                showroom_action[i].color = new Color(1, 0.79f, 0.79f, 1);
            }
            else
            if (money >= DLib.showroom_cost[showroom_dC][i])
            {
                showroom_cost[i].text = "$" + DLib.showroom_cost[showroom_dC][i];
                showroom_action[i].enabled = true;
                showroom_action_text[i].text = "BUY";
                showroom_action[i].color = new Color(0.08f, 0.79f, 0.5f, 1);
                showroom_sell[i].enabled = false;
                showroom_sell_text[i].enabled = false;
            }
            else
            {

                showroom_cost[i].text = "$" + DLib.showroom_cost[showroom_dC][i];
                showroom_action[i].enabled = false;
                showroom_action_text[i].text = string.Empty;
                showroom_action[i].color = new Color(1, 0.34f, 0.34f, 1);
                showroom_sell[i].enabled = false;
                showroom_sell_text[i].enabled = false;
            }
        }
    }

    /// <summary>
    /// The sale price currently equals the catalogue cost for class c and slot i.
    /// </summary>
    int CheckDRSalePrice(int c, int i)
    {//assumes there will be a check for has this particular dragster been purchased
        return DLib.showroom_cost[c][i];

    }

    /// <summary>
    /// The camera takes a fixed pose aimed at the origin with a narrow 25 degree field of view.
    /// CreateShowRoom and CreateShowRoomDragsters must run first, because the floor, wall and the
    /// current class's dragsters are used without null checks.
    /// </summary>
    void EnableShowRoom()
    {
        camera.transform.position = new Vector3(7.2f, 3.9f, 7.12f);
        camera.transform.LookAt(new Vector3(0, 0, 0));
        cam.fieldOfView = 25;
        showroom_ui.enabled = true;
        showroom_floor.SetActive(true);
        showroom_wall.SetActive(true);
        for (int i = 0; i < 3; i++)
        {
            showroomdrs[showroom_dC][i].MenuShow();
        }
    }

    /// <summary>
    /// Hides the UI, floor and wall, and hides the current class's dragsters only once they have
    /// been created.
    /// </summary>
    void DisableShowRoom()
    {
        showroom_ui.enabled = false;
        showroom_floor.SetActive(false);
        showroom_wall.SetActive(false);
        if (created_showroom_dragsters)
        {
            for (int i = 0; i < 3; i++)
            {
                showroomdrs[showroom_dC][i].Hide();
            }
        }
    }


    /// <summary>
    /// The showroom screen only polls keyboard input and then touch input each frame.
    /// </summary>
    void updateShowRoom()
    {
        DoKeyStroke_Showroom();

        DoTouchScreen_Showroom();

    }
}

#endregion
