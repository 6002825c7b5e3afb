/*
 * Turns race results into tournament and season standings, and handles touches on the season,
 * showroom and pit screens. BuildStandingsArray adds the tournament just run (race_points[0]) into
 * the season totals (race_points[1]) and ranks both tables. It also improves the computer drivers,
 * awards the player's trophy and saves most of this to PlayerPrefs, then clears race_points[0].
 * The Set* methods copy the shared state (leaders, leaders_show, my_race_record, trophy,
 * next_race) into paired front and shadow text fields. The touch handlers map screen-fraction
 * bands to actions and charge money by adding negative amounts to money_to_add with money_add set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public partial class DragRaceGame : MonoBehaviour, IStoreListener {

    /// <summary>
    /// With from_race true, this records the tournament just run: it advances next_race, adds
    /// points to the season totals, levels up the player, improves the computer drivers and sets
    /// the trophy. With false it only re-ranks and shows the season table. Either way it ends by
    /// zeroing race_points[0], so tournament points must be read before calling it, and the false
    /// call from the season screen also clears them.
    /// </summary>
    public void BuildStandingsArray(bool from_race) {
        if(from_race) {
            // next_race counts finished tournaments, so after this increment next_race-1 is the
            // index of the one just run; e.g. the first tournament moves it from 0 to 1 and writes
            // my_race_record[0].
            next_race++;
            // The tutorial turns off once the second tournament is over, when next_race becomes 3,
            // and the saved 0 under "tut" keeps it off.
            if(next_race > 2 && tutorial_on) {
                tutorial_on = false;
                PlayerPrefs.SetInt("tut",0);
            }
            PlayerPrefs.SetInt("next_race in Build Standings",next_race);
            // From the second finished tournament on, the season list auto-scrolls to a stop one
            // gap further per race; with next_race 3 the stop is one season_tournament_gap.
            if(next_race > 1) {
                season_y_scroll_stop = (next_race-2)*season_tournament_gap;
                season_y_scroll_dir = true;
                season_y_scroll_auto = true;
            }
            // add race to totals of all players, give points
            // level up if over threshold
            for(int i=0;i<8;i++) {
                if(i == myIndex) {
                    // Only the local driver's per-tournament result is kept, at the index of the
                    // tournament just run.
                    my_race_record[next_race-1] = race_points[0][i];
                    PlayerPrefs.SetInt("my_race_record[" + (next_race-1) + "]",race_points[0][i]);
                }
                // Season totals gain the tournament points before the ranking below, so the season
                // table already includes this race.
                race_points[1][i]+=race_points[0][i];
                // Level progress builds only when my_fb_id is not the literal string "null". It
                // adds only the local player's race points.
                if(i == myIndex && !my_fb_id.Equals("null")) {
                    level_point_count += race_points[0][i];
                    PlayerPrefs.SetInt("level_point_count",level_point_count);
                    // Level is capped at 9: once there, points still add to level_point_count but
                    // no further level-up happens.
                    if(level < 9) {
                        // At most one level can be gained per race. level_points must hold at
                        // least 10 entries, since level+1 reaches 9.
                        if(level_point_count > level_points[level + 1]) {
                            // On a level-up the shown level name, its shadow copy and the saved
                            // level change together, and did_a_level_up is set; this method does
                            // not clear it.
                            level++;
                            audio.PlayOneShot(levelup);
                            driver_level.text = "LVL: "+level_name[level];
                            driver_level_bg.text = "LVL: " + level_name[level];
                            PlayerPrefs.SetInt("level",level);
                            PlayerPrefs.SetInt("level_point_count",level_point_count);
                            did_a_level_up = true;
                        }
                    }


                }
                PlayerPrefs.SetInt("race_points[1][" + i + "]",race_points[1][i]);
                PlayerPrefs.SetInt("next_race",next_race);
            }
            // Nine tournaments make a season (indices 0 to 8), so the ninth completed one ends it;
            // CalculateSeasonWinners runs with the updated totals but before leaders is rebuilt
            // below.
            if(next_race == 9) {
                season_over = true;
                CalculateSeasonWinners();
            }
        }
        // Selection sort: for table j (0 tournament, 1 season) it fills leaders[j] with driver
        // indices from most to fewest points. Each pass picks the highest driver not yet in
        // holder; the strict > sends ties to the lower index, e.g. points {100,300,300,...} rank
        // driver 1 before driver 2. lead starts at -1 so a driver on 0 points can still be picked.
        int lead = -1, p_id=0;
        holder.Clear();
        for(int j=0;j<2;j++) {
            for(int i=0;i<8;i++) {
                for(int k=0;k<8;k++) {
                    if(!holder.Contains(k) && race_points[j][k] > lead) {
                        lead = race_points[j][k];
                        p_id = k;
                    }
                }
                // holder marks drivers already placed; it is cleared after each table so the
                // season ranking starts fresh.
                holder.Add(p_id);
                leaders[j][i] = p_id;
                if(j == 0) { // if tournament 
                    if(leaders[j][i] != myIndex) {
                        if(from_race) {
                            // Computer drivers improve more for better placings: integer
                            // Random.Range excludes its upper bound, so place i adds 15 times a
                            // halved draw from 0 to 8-i. First place (i=0) gains 0 to 60 power,
                            // while eighth (i=7) draws 0 or 1, halves to 0 and gains nothing.
                            plr_power[leaders[j][i]] += 15 * (UnityEngine.Random.Range(0,9-i)/2);
                            // The hp multiplier grows by each driver's own plr_improve_amt
                            // whatever the placing, and reaction time drifts by a uniform amount
                            // between -0.09 and +0.09.
                            plr_hp_mult[leaders[j][i]] += plr_improve_amt[leaders[j][i]];
                            plr_reaction[leaders[j][i]] += UnityEngine.Random.value * 0.18f - 0.09f;
                            PlayerPrefs.SetFloat("pRT["+leaders[j][i]+"]",plr_reaction[leaders[j][i]]);
                            PlayerPrefs.SetFloat("pP[" + leaders[j][i] + "]", plr_power[leaders[j][i]]);
                            PlayerPrefs.SetFloat("pHP[" + leaders[j][i] + "]", plr_hp_mult[leaders[j][i]]);
                            // plr_et is saved but not changed here.
                            PlayerPrefs.SetString("pET[" + leaders[j][i] + "]", plr_et[leaders[j][i]]);
                            print("New plr_hp_mult["+leaders[j][i]+"] = "+plr_hp_mult[leaders[j][i]]);
                        }
                    }
                    else {
                        if(from_race) {
                            PlayerPrefs.SetString("pET[" + leaders[j][i] + "]",plr_et[leaders[j][i]]);
                            // A top-three finish (i 0, 1 or 2) stores i as this tournament's
                            // trophy and starts its image falling from its start height at a y
                            // velocity of -8; a lower finish stores -1 and hides the image.
                            if(i < 3) {
                                trophy [next_race - 1] = i;
                                season_tournament_trophy_img[next_race-1].texture = Resources.Load("Texture/"+season_trophy_string[i]) as Texture;
                                season_tournament_trophy_img[next_race-1].GetComponent<RawImage>().enabled = true;
                                season_tournament_trophy_img[next_race-1].transform.position = new Vector3(season_tournament_trophy_img[next_race-1].transform.position.x,season_tournament_trophy_y_start[next_race-1],0);
                                season_tournament_trophy_y_vel [next_race - 1] = -8f;
                                PlayerPrefs.SetInt("trophy["+(next_race-1)+"]",i);
                                // season_trophy_to_move is only lowered here, to the tournament
                                // just run when it was at or above that index; SetSeasonInfo sets
                                // it back to 0.
                                if(season_trophy_to_move >= next_race-1) {
                                    season_trophy_to_move = next_race-1;
                                }
                            }
                            else {
                                trophy [next_race - 1] = -1;
                                season_tournament_trophy_img[next_race-1].GetComponent<RawImage>().enabled = false;
                                season_tournament_trophy_img[next_race-1].transform.position = new Vector3(season_tournament_trophy_img[next_race-1].transform.position.x,season_tournament_trophy_y_start[next_race-1],0);
                                season_tournament_trophy_y_vel [next_race - 1] = -8f;
                                PlayerPrefs.SetInt("trophy["+(next_race-1)+"]",-1);
                            }
                        }
                    }

                }
                // A zero tournament score shows as "dnf", while season scores always show the
                // number. lead still holds the points of the driver just placed, so the text
                // matches that row.
                if(j == 0 && lead == 0) {
                    leaders_show[j][i] = "dnf";
                }
                else {
                    leaders_show[j][i] = ""+lead;
               }
                // Resetting lead to -1 lets the next pass pick any remaining driver.
                lead = -1;
            }
            holder.Clear();
        }
        // A race result opens the tournament table, otherwise the season table.
        if(from_race) {
            SetStandingsLeaders(0);
        }
        else {
            SetStandingsLeaders(1);
        }
        // Adds 300 for each race still to come, counted afresh on each call.
        max_season_points = 0;
        // E.g. next_race 5 leaves tournaments 5 to 8, so 4 x 300 = 1200 points remain; at
        // next_race 9 it is 0.
        for (int i = next_race; i < 9; i++) {
            max_season_points += 300;
        }
        // leaders[1][0] is the season leader; if their total exceeds what the player could reach
        // by scoring 300 in every remaining tournament, the title is out of reach. This method
        // only ever sets the flag to false.
        if(race_points[1][leaders[1][0]] > (race_points[1][myIndex] + max_season_points)) {
            can_still_win_season = false;
        }
        // Because tournament points are cleared on every call, a later BuildStandingsArray(false)
        // ranks every driver on 0 in table 0.
        for(int i=0;i<8;i++) {
            race_points[0][i] = 0;
        }
    }
    /// <summary>
    /// Fills the 8 standings rows from table l of leaders and leaders_show, which
    /// BuildStandingsArray fills first. l 0 is the tournament table and also clears
    /// showing_season_standings; l 1 is the season table and leaves that flag as it is.
    /// </summary>
    void SetStandingsLeaders(int l) {
        if(l == 0) {
            stand_heading.text = "Tournament";
            showing_season_standings = false;
        }
        else {
            stand_heading.text = "Season";
        }
        for(int i=0;i<8;i++) {
            stand_name_bg[i].text = players[leaders[l][i]];
            stand_name[i].text = players[leaders[l][i]];
            stand_points_bg[i].text = leaders_show[l][i];
            stand_points[i].text = leaders_show[l][i];
            // The local driver's own picture is used only when my_fb_id is not the literal "null";
            // in that case, and for every other driver, a portrait is loaded from Resources by
            // that driver's image name.
            if(leaders[l][i] == myIndex && !my_fb_id.Equals("null")) {
                stand_img[i].texture = driver_img.texture;
            }
            else {
                stand_img[i].texture = Resources.Load("Texture/Players/" + player_img_string[leaders[l][i]]) as Texture2D;
            }
            }
    }
    /// <summary>
    /// Sets the left, centre and right button labels on both the front text and its shadow copy,
    /// and keeps the three strings in current_menu_string.
    /// </summary>
    void SetMenuButtons(string l, string c, string r) {
        menubutton_text_bg [0].text = l;
        menubutton_text [0].text = l;
        menubutton_text_bg [1].text = c;
        menubutton_text [1].text = c;
        menubutton_text_bg [2].text = r;
        menubutton_text [2].text = r;
        current_menu_string [0] = l;
        current_menu_string [1] = c;
		current_menu_string [2] = r;
	}
    /// <summary>
    /// Reloads money from the saved key "m", keeping the current value if nothing is saved, then
    /// writes it into all four money labels.
    /// </summary>
    void SetMoney() {
        money = PlayerPrefs.GetInt("m",money);
        money_text_bg.text = "$" + money;
        money_text.text = "$" + money;
        money_play_bg.text = "$" + money;
        money_play.text = "$" + money;
    }
    /// <summary>
    /// Builds the payout popup from three things. The local driver's portrait goes in the image.
    /// The amount won goes in the name fields. A random line from tourn_end_string for the player's
    /// best round goes in the amount fields. Integer Random.Range excludes its top, so line_index
    /// is a valid index whenever that array is non-empty.
    /// </summary>
    void SetPayout() {
        payout_img.texture = Resources.Load("Texture/Players/" + player_img_string [myIndex]) as Texture;
        int line_index = UnityEngine.Random.Range(0,tourn_end_string [my_best_round].Length);
        payout_name.text = "won $" + win_amt;
        payout_name_bg.text = "won $" + win_amt;
        payout_amt.text = ""+tourn_end_string[my_best_round][line_index];
        payout_amt_bg.text = ""+tourn_end_string [my_best_round][line_index];
    }
    /// <summary>
    /// Refreshes the season screen from saved progress. For each of the 9 tournaments, the points
    /// label shows my_race_record once raced, "next" at index next_race, and nothing otherwise;
    /// trophies show only for tournaments already run. The detail panel then shows tournament
    /// next_race's picture, name, location, fee and prize.
    /// </summary>
    void SetSeasonInfo() {
		// Sets season_trophy_to_move back to the first tournament.
		season_trophy_to_move = 0;
        for (int i = 0; i < 9; i++) {
            season_tournament_img[i].texture = Resources.Load("Texture/Tournaments/" + season_img_string[league][i]) as Texture;
            // Only the trophy of the tournament just run is put back at its start height.
            if(i == (next_race - 1)) {
                season_tournament_trophy_img[i].transform.position = new Vector3(season_tournament_trophy_img[i].transform.position.x,season_tournament_trophy_y_start[i],0);
            }
            // Values above -1 count as raced, so a result of 0 points still shows as 0 rather than
            // blank.
            if(my_race_record[i] > -1) {
				season_tournament_points[i].text = "" + my_race_record[i];
				season_tournament_points_bg[i].text = "" + my_race_record[i];
				season_tournament_points[i].fontSize = 36;
				season_tournament_points_bg[i].fontSize = 36;
            }
            else if(i == next_race) {
                season_tournament_points[i].text = "next";
				season_tournament_points_bg[i].text = "next";
				season_tournament_points[i].fontSize = 30;
				season_tournament_points_bg[i].fontSize = 30;
            }
            else {
                season_tournament_points[i].text = string.Empty;
				season_tournament_points_bg[i].text = string.Empty;
            }
            // trophy holds the finishing place 0 to 2, which picks the image from
            // season_trophy_string, or -1 for none; the i <= next_race-1 check keeps trophies
            // hidden for tournaments not yet run.
            if(trophy[i] > -1 && i <= (next_race - 1)) {
                season_tournament_trophy_img[i].texture = Resources.Load("Texture/"+season_trophy_string[trophy[i]]) as Texture;
                season_tournament_trophy_img[i].GetComponent<RawImage>().enabled = true;
            }
            else {
                season_tournament_trophy_img[i].GetComponent<RawImage>().enabled = false;
            }
        }
        // next_race indexes the upcoming tournament in the per-league tables.
        season_tourn_img.texture = Resources.Load("Texture/Tournaments/"+season_img_string[league][next_race]) as Texture;
        season_tourn_name.text = season_tournament_names[league][next_race];
		season_tourn_name_bg.text = season_tournament_names[league][next_race];
        season_tourn_location.text = season_tournament_locations[league][next_race];
		season_tourn_location_bg.text = season_tournament_locations[league][next_race];
		// The fee shown goes through the same AdjustMoneyAmtToLevel call used when the player
		// enters, so the shown fee equals the amount charged.
		season_tourn_fee.text = "FEE:$"+AdjustMoneyAmtToLevel(season_tournament_fee[league][next_race]);
		season_tourn_fee_bg.text = "FEE:$" +AdjustMoneyAmtToLevel(season_tournament_fee[league][next_race]);
		season_tourn_prize.text = "WIN:$"+AdjustMoneyAmtToLevel(season_tournament_prize[league][next_race]);
		season_tourn_prize_bg.text = "WIN:$"+AdjustMoneyAmtToLevel(season_tournament_prize[league][next_race]);
        season_points_bg.text = race_points[1][myIndex]+" PTS";
        season_points.text = ""+race_points[1][myIndex]+" PTS";
        // The skill label reads the saved competition setting, defaulting to 0.
        competition_text.text = "SKILL: "+skill_level_string[PlayerPrefs.GetInt("competition",0)];
        competition_text_bg.text = "SKILL: " + skill_level_string[PlayerPrefs.GetInt("competition", 0)];
   }
    /// <summary>
    /// Fills the season-end podium from the first three season leaders, with prizes taken from
    /// season_payout by competition_level and place, then checks sponsor progress. Here the
    /// player's own picture depends on fb_img_set rather than on the my_fb_id test used in
    /// SetStandingsLeaders.
    /// </summary>
    void SetSeasonEndInfo() {
        for (int i = 0; i < 3; i++) {
            if(leaders[1][i] == myIndex && fb_img_set) {
                winner_img[i].texture = driver_img.texture;
            }
            else {
                winner_img[i].texture = Resources.Load("Texture/Players/" + player_img_string[leaders[1][i]]) as Texture;
            }
            winner_name[i].text = players[leaders[1][i]];
            winner_name_bg[i].text = players[leaders[1][i]];
            winner_amt[i].text = "$" + season_payout[competition_level][i];
            winner_amt_bg[i].text = "$" + season_payout[competition_level][i];
        }
        CheckForSponsors();
    }
    /// <summary>
    /// First starts the main panels sliding in from -579 and 579 at rate 30, then compares points
    /// with the next threshold, sponsor_points[sponsor_level+1]. Within 500 below it, the saved
    /// "interested" flag is set; at or above it, one new sponsor is signed and its icon, name and
    /// bonus are shown. E.g. with a threshold of 2000, 1600 points gives interest, 2100 a signing
    /// and 1400 nothing. At most one level per call, up to level 4.
    /// </summary>
    void CheckForSponsors() {
        main_slide_in = true;
        main_left_x = -579f;
        main_right_x = 579f;
        main_rate = 30f;
        if(sponsor_level < 4) {
            if(points >= (sponsor_points[sponsor_level + 1] - 500) && points < sponsor_points[sponsor_level + 1]) {
                show_sponsors_are_interested = true;
                PlayerPrefs.SetInt("show_sponsors_are_interested",1);
            }
            else if(points >= sponsor_points[sponsor_level + 1]) {
                show_sponsor_achieved = true;
                sponsor_level++;
                sponsor_icon.texture = Resources.Load("Texture/sponsors/"+sponsor_icon_string[sponsor_level]) as Texture;
                sponsor_icon.GetComponent<RawImage>().enabled = true;
                sponsor[sponsor_level].GetComponent<RawImage>().enabled = true;
                sponsor_name.text = sponsor_names[sponsor_level];
                sponsor_bonus.text = "$"+sponsor_sign_bonus[sponsor_level];
                PlayerPrefs.SetInt("sponsor_level",sponsor_level);
                PlayerPrefs.SetInt("show_sponsor_achieved",1);
            }
        }
    }
    /// <summary>
    /// Handles the season screen. Unity measures touch y from the bottom, so the bands are: the top
    /// 5% restarts the season; the bottom 10% is the menu; 10% to 37.5% enters the next tournament;
    /// 37.5% to 60% holds the skill and standings buttons. A touch ending exactly on 37.5% matches
    /// no band.
    /// </summary>
    void DoTouchScreen_Season() {
        if(Input.touchCount > 0) {
            for(int i=0;i<Input.touchCount;i++) {
                CurrentTouch = Input.GetTouch(i);
                // touch_started_in_season is set on Began and cleared on every Ended touch;
                // nothing in this method reads it.
                if(CurrentTouch.phase.Equals(TouchPhase.Began)) {
                    touch_started_in_season = true;
                } // end CurrentTouch.phase == began
                else if(CurrentTouch.phase.Equals(TouchPhase.Ended)) {
                    // A touch ending in the top 5% calls ResetSeason then NewSeason at once, with
                    // no sound.
                    if(CurrentTouch.position.y > (Screen.height * 0.95f)) {
                        ResetSeason();
                        NewSeason();
                    }
                    else if(CurrentTouch.position.y < (Screen.height * 0.1f)) { // bottom menu
                        audio.PlayOneShot(blip);
                        // The bottom menu splits into thirds: main screen, shop, and practice;
                        // GoToPractice runs before the state change.
                        if(CurrentTouch.position.x < (Screen.width * 0.33f)) {
                            ChangeState(state,GAME_MAIN);
                        }
                        else if(CurrentTouch.position.x < (Screen.width * 0.66f)) {
                            // While ads are still on, the middle button starts the "ads" purchase
                            // instead of opening the shop.
                            if(ads_stopped) {
                                ChangeState(state, GAME_SHOP);
                            }
                            else {
                                BuyProductID("ads");
                            }
                        }
                        else {
                            GoToPractice();
                            ChangeState(state,GAME_PLAY);
                        }
                    }
                    else if(CurrentTouch.position.y < (Screen.height * 0.375f)) {
                        // Entry needs money of at least the scaled fee. The fee is taken by adding
                        // its negative to money_to_add with money_add set, and money itself is
                        // left unchanged here. CreateTournament then builds the bracket before the
                        // screen switches.
                        if(money >= AdjustMoneyAmtToLevel(season_tournament_fee[league][next_race])) {
                            audio.PlayOneShot(blip);
                            money_add = true;
                            money_to_add += AdjustMoneyAmtToLevel(season_tournament_fee[league][next_race]) * -1;
                            CreateTournament();
                            ChangeState(state,GAME_BRACKET);
                        }
                        else {
                            audio.PlayOneShot(click);
                        }
                    }
                    else if(CurrentTouch.position.y > (Screen.height * 0.375f) && CurrentTouch.position.y < (Screen.height * 0.6f)) {
                        // The left third of this band does nothing.
                        if(CurrentTouch.position.x < (Screen.width * 0.33f)) {

                        }
                        else if(CurrentTouch.position.x < (Screen.width * 0.66f)) {
                            // Skill cycles 0, 1, 2, 3 and wraps back to 0. The new value is saved
                            // under "competition" before ResetSeason and NewSeason run, so the
                            // next season starts at the new skill.
                            competition_level++;
                            if(competition_level > 3) {
                                competition_level = 0;
                            }
                            competition_text.text = "SKILL: "+skill_level_string[competition_level];
                            competition_text_bg.text = "SKILL: " + skill_level_string[competition_level];
                            PlayerPrefs.SetInt("competition",competition_level);
                            ResetSeason();
                            NewSeason();
                        }
                        else {
                            audio.PlayOneShot(blip);
                            // Shows the season table on the bracket screen:
                            // BuildStandingsArray(false) re-ranks without counting a race and
                            // selects table 1, then the flags hide the bracket and the payout
                            // popup. showing_season_standings is set true only after that call.
                            checking_standings = true;
                            BuildStandingsArray(false);
                            show_bracket = false;
                            race_over = true;
                            showing_season_standings = true;
                            payout_popup_on = false;
                            ChangeState(state,GAME_BRACKET);
                        }
                    }
                    // Cleared on every ended touch, whichever band it hit.
                    touch_started_in_season = false;
                } // end CurrentTouch.phase == ended
            } // end for each touch loop
        } // end touches exist
    } // end touch screen
    /// <summary>
    /// Handles the showroom, acting only when a touch ends. The bands, from the bottom: under 10%
    /// the menu, split at 26% and 74%; 10% to 22% buys or selects a dragster in one of three
    /// columns; 22% to 33% changes its paint; 56% to 90% switches class or offers the ad purchase;
    /// above 90% the restore button in the right tenth. Touches between 33% and 56% do nothing.
    /// </summary>
    void DoTouchScreen_Showroom() {
        if(Input.touchCount > 0) {
            for(int i=0;i<Input.touchCount;i++) {
                CurrentTouch = Input.GetTouch(i);
                if(CurrentTouch.phase.Equals(TouchPhase.Ended)) {
                    if(CurrentTouch.position.y < (Screen.height * 0.1f)) { // bottom menu
                        if(CurrentTouch.position.x < (Screen.width * 0.26f)) {
                            audio.PlayOneShot(blip);
                            ChangeState(state,GAME_MAIN);
                        }
                        else if(CurrentTouch.position.x < (Screen.width * 0.74f)) {
                            // The wide centre of the menu starts the "atm" purchase.
                            BuyProductID("atm");
                        }
                        else {
                            audio.PlayOneShot(blip);
                            ChangeState(state,GAME_SEASON);
                        }
                    }
                    else if(CurrentTouch.position.y > (Screen.height * 0.56f) && CurrentTouch.position.y < (Screen.height * 0.9f)) { // display dragster select
                        audio.PlayOneShot(blip);
                        // The left and right 15% edges step the shown class back or forward; the
                        // centre offers the ad purchase only while ads are on.
                        if(CurrentTouch.position.x < (Screen.width*0.15f)) {
                            ChangeShowroomDragsters(-1);
                        }
                        else if(CurrentTouch.position.x > (Screen.width*0.85f)) {
                            ChangeShowroomDragsters(1);
                        }
                        else { // pull up ad screen stop ads?
                            if(!ads_stopped) {
                                BuyProductID("ads");
                            }
                        }
                    }
                    else if(CurrentTouch.position.y > (Screen.height * 0.9f)) { // restore purchases
                        if(CurrentTouch.position.x > (Screen.width*0.9f)) {
                            // Restore runs only while the saved "restored" flag is 0.
                            if(PlayerPrefs.GetInt("restored",0) == 0) {
                                RestorePurchases();
                            }
                        }
                    }
                    else if(CurrentTouch.position.y < (Screen.height * 0.22f)) {
                        // Classes 0 to 2 are open to all, while showroom_dC 3 and up need
                        // ads_stopped. Each column is one dragster index, and a saved dr_bought
                        // value of -1 (the default) means not owned. The first tap with enough
                        // money marks it bought, charges showroom_cost and selects it; later taps
                        // just select it.
                        if(ads_stopped || showroom_dC < 3) {
                            if(CurrentTouch.position.x < (Screen.width * 0.33f)) {
                                if(PlayerPrefs.GetInt("dr_bought["+showroom_dC+"]["+0+"]",-1) == -1) {
                                    if(money >= DLib.showroom_cost[showroom_dC][0]) {
                                        PlayerPrefs.SetInt("dr_bought["+showroom_dC+"]["+0+"]",1);
                                        money_add = true;
                                        money_to_add += -DLib.showroom_cost[showroom_dC][0];
                                        NewDragster(showroom_dC,0);
                                    }
                                    else {
                                        audio.PlayOneShot(click);
                                    }
                                }
                                else {
                                    NewDragster(showroom_dC,0);
                                }
                            }
                            else if(CurrentTouch.position.x < (Screen.width * 0.66f)) {
                                if(PlayerPrefs.GetInt("dr_bought[" + showroom_dC + "][" + 1 + "]",-1) == -1) {
                                    if(money >= DLib.showroom_cost[showroom_dC][1]) {
                                        PlayerPrefs.SetInt("dr_bought[" + showroom_dC + "][" + 1 + "]",1);
                                        money_add = true;
                                        money_to_add += -DLib.showroom_cost[showroom_dC][1];
                                        NewDragster(showroom_dC,1);
                                    }
                                    else {
                                        audio.PlayOneShot(click);
                                    }
                                }
                                else {
                                    NewDragster(showroom_dC,1);
                                }
                            }
                            else if(CurrentTouch.position.x < Screen.width) {
                                if(PlayerPrefs.GetInt("dr_bought[" + showroom_dC + "][" + 2 + "]",-1) == -1) {
                                    if(money >= DLib.showroom_cost[showroom_dC][2]) {
                                        PlayerPrefs.SetInt("dr_bought[" + showroom_dC + "][" + 2 + "]",1);
                                        money_add = true;
                                        money_to_add += -DLib.showroom_cost[showroom_dC][2];
                                        NewDragster(showroom_dC,2);
                                    }
                                    else {
                                        audio.PlayOneShot(click);
                                    }
                                }
                                else {
                                    NewDragster(showroom_dC,2);
                                }
                            }
                        }
                    }
                    else if(CurrentTouch.position.y < (Screen.height * 0.33f)) {
                        // In the paint band each column is split at its midpoint (16.5%, 49.5%,
                        // 83%). The left half steps dragster_t_index back and the right half steps
                        // it forward, wrapping over that dragster's texture list; e.g. with 4
                        // textures, back from 0 gives 3 and forward from 3 gives 0.
                        if(ads_stopped || showroom_dC < 3) {
                            if(CurrentTouch.position.x < (Screen.width * 0.33f)) {
                                if(CurrentTouch.position.x < (Screen.width * 0.165f)) {
                                    showroomdrs[showroom_dC][0].dragster_t_index--;
                                    if(showroomdrs[showroom_dC][0].dragster_t_index < 0) {
                                        showroomdrs[showroom_dC][0].dragster_t_index = DLib.dragster_m_textures_string[showroom_dC][0].Length-1;
                                    }
                                    showroomdrs[showroom_dC][0].ChangeDragsterTexture();
                                }
                                else {
                                    showroomdrs[showroom_dC][0].dragster_t_index++;
                                    if(showroomdrs[showroom_dC][0].dragster_t_index >= DLib.dragster_m_textures_string[showroom_dC][0].Length) {
                                        showroomdrs[showroom_dC][0].dragster_t_index = 0;
                                    }
                                    showroomdrs[showroom_dC][0].ChangeDragsterTexture();
                                }
                            }
                            else if(CurrentTouch.position.x < (Screen.width * 0.66f)) {
                                if(CurrentTouch.position.x < (Screen.width * 0.495f)) {
                                    showroomdrs[showroom_dC][1].dragster_t_index--;
                                    if(showroomdrs[showroom_dC][1].dragster_t_index < 0) {
                                        showroomdrs[showroom_dC][1].dragster_t_index = DLib.dragster_m_textures_string[showroom_dC][1].Length-1;
                                    }
                                    showroomdrs[showroom_dC][1].ChangeDragsterTexture();
                                }
                                else {
                                    showroomdrs[showroom_dC][1].dragster_t_index++;
                                    if(showroomdrs[showroom_dC][1].dragster_t_index >= DLib.dragster_m_textures_string[showroom_dC][1].Length) {
                                        showroomdrs[showroom_dC][1].dragster_t_index = 0;
                                    }
                                    showroomdrs[showroom_dC][1].ChangeDragsterTexture();
                                }
                            }
                            else if(CurrentTouch.position.x < Screen.width) {
                                if(CurrentTouch.position.x < (Screen.width * 0.83f)) {
                                    showroomdrs[showroom_dC][2].dragster_t_index--;
                                    if(showroomdrs[showroom_dC][2].dragster_t_index < 0) {
                                        showroomdrs[showroom_dC][2].dragster_t_index = DLib.dragster_m_textures_string[showroom_dC][2].Length-1;
                                    }
                                    showroomdrs[showroom_dC][2].ChangeDragsterTexture();
                                }
                                else {
                                    showroomdrs[showroom_dC][2].dragster_t_index++;
                                    if(showroomdrs[showroom_dC][2].dragster_t_index >= DLib.dragster_m_textures_string[showroom_dC][2].Length) {
                                        showroomdrs[showroom_dC][2].dragster_t_index = 0;
                                    }
                                    showroomdrs[showroom_dC][2].ChangeDragsterTexture();
                                }
                            }

                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Makes dragster i of class c the player's car and saves it as my_dC and my_dI. It then
    /// rebuilds the menu dragster with SetDragster(2) and hides it, redraws the showroom at the
    /// current class with a step of 0, and calls ResetSeason.
    /// </summary>
    void NewDragster(int c,int i) {
        MyClass = c;
        MyDragsterIndex = i;
        PlayerPrefs.SetInt("my_dC",MyClass);
        PlayerPrefs.SetInt("my_dI",MyDragsterIndex);
        menudrs.DragsterClass = MyClass;
        menudrs.DragsterIndex = MyDragsterIndex;
        menudrs.SetDragster(2);
        menudrs.Hide();
        ChangeShowroomDragsters(0);
        ResetSeason();
    }
    /// <summary>
    /// Handles the pit. Touches in the bottom 10% act only when they end: from practice they return
    /// to play; otherwise the left third opens the bracket, the right third starts the heat and the
    /// middle does nothing. Every other touch acts when it begins. The upper half holds engine,
    /// body and nitrous; the lower half holds tires, chute and tire swaps; each is split into
    /// screen thirds.
    /// </summary>
    void DoTouchScreen_Pit() {
        if(Input.touchCount > 0) {
            for(int i=0;i<Input.touchCount;i++) {
                CurrentTouch = Input.GetTouch(i);                                
                if(CurrentTouch.position.y < (Screen.height * 0.1f)) {
                    if(CurrentTouch.phase.Equals(TouchPhase.Ended)) {
                        // From practice, any end in the bottom strip clears the flag and returns
                        // to play whatever its x, passing GAME_PIT explicitly as the old state.
                        if(in_pit_from_practice) {
                            in_pit_from_practice = false;
                            ChangeState(GAME_PIT, GAME_PLAY);
                        }
                        else {
                            if(CurrentTouch.position.x < (Screen.width * 0.33f)) {
                                ChangeState(state, GAME_BRACKET);
                            }
                            else if(CurrentTouch.position.x > (Screen.width * 0.66f)) {
                                GoToHeat();
                                ChangeState(state, GAME_PLAY);
                            }
                        }
                    }
                } 
                else if(CurrentTouch.phase.Equals(TouchPhase.Began)) {
                    if(CurrentTouch.position.y > (Screen.height * 0.5f)) {
                        if(CurrentTouch.position.x < (Screen.width * 0.33f)) { // if engine is touched, repair it
                            // Engine repair needs more money than 150 times m_type times round;
                            // e.g. m_type 2 in round 3 needs over 900. The charge is
                            // AdjustMoneyAmtToLevel(-15) per round. updateRepair(0) reports
                            // whether anything was repaired, and if not, only the click plays and
                            // nothing is charged.
                            if(money > (150 * racers[playerIndex].m_type) * round) {
                                if(racers[playerIndex].updateRepair(0)) {
                                    money_add = true;
                                    money_to_add += AdjustMoneyAmtToLevel(-15)*round;
                                    UpdatePitNeedles();
                                    audio.PlayOneShot(wrench);
                                    // Each successful repair restarts repair_timer at half a
                                    // second.
                                    repair_timer = 0.5f;
                                }
                                else {
                                    audio.PlayOneShot(click);
                                }
                            }
                            else {
                                audio.PlayOneShot(click);
                            }
                        }
                        else if(CurrentTouch.position.x < (Screen.width * 0.66f)) { // if body touched, repair it
                            if(money > (150 * racers[playerIndex].m_type) * round) {
                                // Body repair uses part 2 and, on top of the per-round charge,
                                // takes a further AdjustMoneyAmtToLevel(-50).
                                if(racers[playerIndex].updateRepair(2)) {
                                    money_add = true;
                                    money_to_add += AdjustMoneyAmtToLevel(-15)*round;
                                    UpdatePitNeedles();
                                    audio.PlayOneShot(wrench);
                                    repair_timer = 0.5f;
                                    money_add = true;
                                    money_to_add += AdjustMoneyAmtToLevel(-50);
                                }
                                else {
                                    audio.PlayOneShot(click);
                                }
                            }
                            else {
                                audio.PlayOneShot(click);
                            }
                        }
                        else { // if the nitrous tank is touched, fill it
                            // Filling needs the nitrous part bought and the tank below 1.0. Only
                            // filling_nitrous is set here, and the tank amount is not changed in
                            // this method. With money over 100 it costs
                            // AdjustMoneyAmtToLevel(-50); otherwise the whole balance is taken,
                            // e.g. 80 gives a deduction of 80.
                            if(racers[playerIndex].part_bought[PLib.GP_NOS[0]][PLib.GP_NOS[1]] == 1 && racers[playerIndex].nitrous_amount < 1.0f) {
                                filling_nitrous = true;
                                audio.PlayOneShot(nitro_fill);
                                if(money > 100) {
                                    money_add = true;
                                    money_to_add += AdjustMoneyAmtToLevel(-50);
                                }
                                else {
                                    money_add = true;
                                    money_to_add += money * -1;
                                }
                            }
                            else {
                                audio.PlayOneShot(click);
                            }
                        }
                    }
                    else { // fix tire or chute
                        if(CurrentTouch.position.x < (Screen.width * 0.33f)) { // tires. repair them.
                            // Tire and chute repairs are gated on 150 per round, without the
                            // m_type factor used for engine and body.
                            if(money > (150) * round) {
                                if(racers[playerIndex].updateRepair(1)) {
                                    money_add = true;
                                    money_to_add += AdjustMoneyAmtToLevel(-15)*round;
                                    UpdatePitNeedles();
                                    audio.PlayOneShot(wrench);
                                    repair_timer = 0.5f;
                                }
                                else {
                                    audio.PlayOneShot(click);
                                }
                            }
                            else {
                                audio.PlayOneShot(click);
                            }
                        }
                        else if(CurrentTouch.position.x < (Screen.width * 0.66f)) { // chute. repair it.
                            if(money > (150) * round) {
                                if(racers[playerIndex].updateRepair(3)) {
                                    money_add = true;
                                    money_to_add += AdjustMoneyAmtToLevel(-15)*round;
                                    UpdatePitNeedles();
                                    audio.PlayOneShot(wrench);
                                    repair_timer = 0.5f;
                                }
                                else {
                                    audio.PlayOneShot(click);
                                }
                            }
                            else {
                                audio.PlayOneShot(click);
                            }
                        }
                        else { // A, B, or C set tire
                            // Tire swap column: x beyond 84% takes pit_tire_alt_type[0] at any
                            // height; failing that, below 24% height takes pit_tire_alt_type[1];
                            // otherwise a fresh set of the current type. Each uses one tire from
                            // tire_amount. With none left, continue moves to the next touch, so
                            // condition, sound and displays stay as they are.
                            if(CurrentTouch.position.x > (Screen.width * 0.84f)) { // C tires
                                if(tire_amount[pit_tire_alt_type[0]] > 0) {
                                    tire_amount[pit_tire_alt_type[0]] -= 1;
                                    // Only a change of type saves tire_type for this dragster and
                                    // sets t_type; the current-type branch keeps both.
                                    PlayerPrefs.SetInt("tire_type[" + (MyClass) + "][" + MyDragsterIndex + "]",pit_tire_alt_type[0]);
                                    racers[playerIndex].t_type = pit_tire_alt_type[0];
                                }
                                else continue;
                            }
                            else if(CurrentTouch.position.y < (Screen.height * 0.24f)) { // B tires
                                if(tire_amount[pit_tire_alt_type[1]] > 0) {
                                    tire_amount[pit_tire_alt_type[1]] -= 1;
                                    PlayerPrefs.SetInt("tire_type[" + (MyClass) + "][" + MyDragsterIndex + "]",pit_tire_alt_type[1]);
                                    racers[playerIndex].t_type = pit_tire_alt_type[1];
                                }
                                else continue;
                            }
                            else { // A tire
                                if(tire_amount[racers[playerIndex].t_type] > 0) {
                                    tire_amount[racers[playerIndex].t_type]--;
                                }
                                else continue;
                            }
                            // Any successful swap restores tire condition to full and saves it per
                            // class and dragster index, then redraws the tire stock and the
                            // gauges.
                            PlayerPrefs.SetFloat("tire_condition[" + (MyClass) + "][" + MyDragsterIndex + "]",1.0f);
                            racers[playerIndex].tire_condition = 1.0f;
                            audio.PlayOneShot(wrench);
                            UpdatePitTires();
                            UpdatePitNeedles();
                        }
                    }
                }
            }
        }
    }
}
