/*
 * Handles in-race touch and tilt input and settles what happens after each race. Each call to
 * DoTouchScreen_Play turns the accelerometer into steering and sends every active touch to one
 * handler. The handler is the repair screen, the result or foul screen, or the live pedal, shift,
 * nitrous, camera and zoom zones. Pedal touches become throttle and clutch amounts through
 * SetAccel and SetClutch, and release paths run through UpFromGas and UpFromClutch. Once a
 * tournament race ends, CalculateRaceResults advances the bracket by one round, decides non-player
 * matches with FindCPUWinner and awards points. Repairs and tournament progress are saved to
 * PlayerPrefs, and charges are added to the shared money_to_add total.
 */
using UnityEngine;
using UnityEngine.UI;
using Stores;
using UnityEngine.Purchasing;
using ChartboostSDK;



public partial class DragRaceGame : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Each touch takes exactly one branch, checked in order: the repair screen first, then the
    /// result or foul screen, then the live race controls.
    /// </summary>
    void DoTouchScreen_Play()
    {
        tilt = Input.acceleration;
        // While dr_at_line is false, tilt is limited to ±0.4. When it is true, tilt may reach
        // ±0.75.
        if(!racers[playerIndex].dr_at_line){
            if(tilt.x < -0.4f)
            {
                tilt.x = -0.4f;
            } else if(tilt.x > 0.4f){
                tilt.x = 0.4f;
            }
        } else{
            if(tilt.x < -0.75f)
            {
                tilt.x = -0.75f;
            } else if(tilt.x > 0.75f){
                tilt.x = 0.75f;
            }
        }

        // 0.2*(x/0.2) equals x, so steered starts as the clamped tilt. For example, a tilt of 0.6
        // at the line gives a steered value of 0.6.
        racers[playerIndex].steered = 0.2f*(tilt.x/0.2f);

        // Steering weakens as movement_radius grows. At a radius of 0.5 the factor is 1-0.35=0.65,
        // so a tilt of 0.4 steers 0.26. Any radius of 1 or more uses a flat factor of 0.3.
        if(racers[playerIndex].movement_radius < 1.0f){
            racers[playerIndex].steered *= (1.0f-(0.7f*racers[playerIndex].movement_radius));
        } else {
            racers[playerIndex].steered *= 0.3f;
        }

        
        if(Input.touchCount > 0)
        {

            // CurrentTouch is a field rather than a local, so UpFromGas later reads this same
            // touch when it calls SetAccel.
            for(var z = 0; z < Input.touchCount; z++) {
                CurrentTouch = Input.GetTouch(z);
                

                if(show_repair)
                {
                    // A press that begins here clears ok_restart, so it cannot also complete an
                    // action on the result screen in the branch below.
                    if(CurrentTouch.phase.Equals(TouchPhase.Began)){
                        ok_explode_restart = true;
                        ok_restart = false;
                    }

                    // The action needs a Began followed by an Ended, so a finger already down when
                    // the screen appeared does nothing.
                    if(CurrentTouch.phase.Equals(TouchPhase.Ended) && ok_explode_restart){
                      
                        show_bracket_repair_warning_before_race = false;
                        ok_explode_restart = false;
                        if(net_race){
                            show_repair = false;
                            if(racers[playerIndex].tires_failed){
                                // A spare tyre set of the failed type is used first and costs no
                                // money.
                                int tire_sets_left = PlayerPrefs.GetInt("tire_amount[" + racers[playerIndex].t_type + "]", 0);
                                if(tire_sets_left > 0){
                                    tire_sets_left--;
                                    PlayerPrefs.SetInt("tire_amount[" + racers[playerIndex].t_type + "]", tire_sets_left);
                                    racers[playerIndex].tire_condition = 1.0f;
                                    PlayerPrefs.SetInt("tire_condition[" + racers[playerIndex].DragsterClass + "][" + racers[playerIndex].DragsterIndex + "]", 1);

                                } else {
                                    // With no spare, the tyre cost is added to the pending charge.
                                    // Example: money_to_add 0, cost 500 and money 300 give -500;
                                    // since 300 < 500, a further tenth of money is taken, ending
                                    // at -530.
                                    money_add = true;
                                    money_to_add -= TLib.tire_cost[racers[playerIndex].t_type];
                                    if(money < (money_to_add*-1)){
                                        money_to_add+=(int)(money*-0.1f);
                                    }
                                    racers[playerIndex].tire_condition = 1.0f;
                                    PlayerPrefs.SetInt("tire_condition[" + racers[playerIndex].DragsterClass + "][" + racers[playerIndex].DragsterIndex + "]", 1);

                                }
                            }else {
                                money_add = true;
                                // If money covers fix_cost, the full cost is charged. Otherwise a
                                // quarter of current money is charged instead; for example, money
                                // 400 adds -100.
                                if(money >= racers[playerIndex].fix_cost){
                                    money_to_add-=racers[playerIndex].fix_cost;
                                } else {
                                    money_to_add+=(int)(money*-0.25f);
                                }
                                // All four part conditions are reset both in memory and in
                                // PlayerPrefs, so the repair lasts after a restart.
                                for(int i = 0; i < 4; i++){
                                    PlayerPrefs.SetFloat("part_condition[" + racers[playerIndex].DragsterClass + "][" + racers[playerIndex].DragsterIndex + "][" + i + "]", 1f);
                                    racers[playerIndex].part_condition[i] = 1.0f;
                                }

                            }
                            LeaveNetRace();
                        } else if(practice){
                            show_repair = false;
                            // Practice only handles failed tyres; part damage is not charged on
                            // this path.
                            if(racers[playerIndex].tires_failed){
                                int tire_sets_left = PlayerPrefs.GetInt("tire_amount[" + racers[playerIndex].t_type + "]", 0);
                                if(tire_sets_left > 0){
                                    tire_sets_left--;
                                    PlayerPrefs.SetInt("tire_amount[" + racers[playerIndex].t_type + "]", tire_sets_left);
                                    racers[playerIndex].tire_condition = 1.0f;
                                    PlayerPrefs.SetInt("tire_condition[" + racers[playerIndex].DragsterClass + "][" + racers[playerIndex].DragsterIndex + "]", 1);

                                } else {
                                    money_add = true;
                                    money_to_add -= TLib.tire_cost[racers[playerIndex].t_type];
                                    if(money < (money_to_add*-1)){
                                        money_to_add+=(int)(money*-0.1f);
                                    }
                                    racers[playerIndex].tire_condition = 1.0f;
                                    PlayerPrefs.SetInt("tire_condition[" + racers[playerIndex].DragsterClass + "][" + racers[playerIndex].DragsterIndex + "]", 1);

                                }
                            }
                            // Where the releasing touch lands picks the next screen: the right
                            // half retries practice, the left half returns to the season screen.
                            if(CurrentTouch.position.x > Screen.width*0.5f){
                                GoToPractice();
                                ChangeState(state, GAME_PLAY);
                            } else {
                                ChangeState(state, GAME_SEASON);
                            }
                        } else {
                            // Tournament path. PayRepair also sets show_repair to false. If
                            // myDriverWon is 0, only the repair is paid and the bracket does not
                            // advance.
                            PayRepair();
                            
                            if(myDriverWon == 1){
                                // Winning round 3 means the player has taken the final, so the
                                // payout is computed for index 3.
                                if(round == 3){
                                    CalculatePayout(3);
                                }
                                CalculateRaceResults();
                        
                                load_first_bracket = true;
                                LeaveRace();
                            } else if(myDriverWon == -1){
                                // After a loss the payout uses the last round reached, and
                                // FinishRace then simulates every remaining round without the
                                // player.
                                CalculatePayout(round-1);
                                FinishRace();
                                race_over = true;
                                show_bracket = false;
                                load_first_bracket = true;
                                LeaveRace();
                            }
                        }
                    }
                } else if((show_result) || (racers[playerIndex].foulStart || racers[opponentIndex2].foulStart)){
                        show_bracket_repair_warning_before_race = false;

                    if(CurrentTouch.phase.Equals(TouchPhase.Began)){
                        ok_restart = true;
                    }
                    if(CurrentTouch.phase.Equals(TouchPhase.Ended) && ok_restart){  
                            ok_restart = false;
                            // Touches that end in the top quarter of the screen are ignored here.
                            if(CurrentTouch.position.y > Screen.height*0.75f){

                            } else {
                                if(practice){
                                    if(CurrentTouch.position.x > Screen.width*0.5f){
                                        GoToPractice();
                                        ChangeState(state, GAME_PLAY);
                                    } else {
                                        // Ads are shown on every fourth return from the counter's
                                        // reset. Counts 0, 1 and 2 only increment; at 3 the
                                        // interstitial shows and the counter goes back to 0.
                                        if(!ads_stopped && go_show_int_ad > 2){
                                            go_show_int_ad = 0;
                                            Chartboost.showInterstitial(CBLocation.Default);
                                        } else {
                                            go_show_int_ad++;
                                        }
                                        ChangeState(state, GAME_SEASON);
                                    }

                                } else if(net_race){
                                    LeaveNetRace();
                                } else {
                                    // Same win and loss handling as the repair path, but no repair
                                    // charge is taken.
                                    if(myDriverWon == 1){
                                    if(round == 3){
                                                CalculatePayout(3);
                                            }       
                                    CalculateRaceResults();
                        
                                        load_first_bracket = true;
                                        LeaveRace();
                                    } else if(myDriverWon == -1){
                                        CalculatePayout(round-1);
                                        FinishRace();
                                        race_over = true;
                                        show_bracket = false;
                                        load_first_bracket = true;
                                        LeaveRace();
                                    }
                                }
                            }
                    }   
                }

                
                //MANAGE TUTORIAL
                else {  
                    // A release in the horizontal strip between 33% and 58% of the width dismisses
                    // the tutorial for good. It moves the hints off-screen and saves the choice.
                    if(tutorial_show && CurrentTouch.phase.Equals(TouchPhase.Ended))
                    {
                        if(CurrentTouch.position.x > Screen.width*0.33f){
                            if(CurrentTouch.position.x < Screen.width*0.58f){
                            tutorial_show = false;
                            tutorial_run = false;
                            PlayerPrefs.SetInt("tutorial_show", 1);
                            tutorial_gas.enabled = false;
                            tutorial_clutch.enabled = false;
                            tutorial_gas_pedal.enabled = false;
                            tutorial_clutch_pedal.enabled = false;
                            tutorial_gas.transform.position = new Vector3(10000, 10000, 0);
                            tutorial_clutch.transform.position = new Vector3(10000, 10000, 0);
                            tutorial_stop.transform.position = new Vector3(10000, 10000, 0);
                            }
                        }
                    }
                    //GO TO PIT?
                    if((practice) && (!touch_for_pit_cancelled) && (CurrentTouch.phase.Equals(TouchPhase.Ended)))
                    {
                        // The pit button sits in the top 35% of the screen, in the same 33%–58%
                        // strip. Setting touch_for_pit_cancelled stops it from being offered
                        // again.
                        if(CurrentTouch.position.y > Screen.height*0.65f){
                            if(CurrentTouch.position.x > Screen.width*0.33f){
                                if(CurrentTouch.position.x < Screen.width*0.58f){
                                    in_pit_from_practice = true;
                                    touch_for_pit_cancelled = true;
                                    pit_text_bg.enabled = false;
                                    pit_text.enabled = false;

                                    ChangeState(GAME_PLAY, GAME_PIT);
                                }
                            }
                        }
                    }

                    //START
                    if((racers[opponentIndex2].crashed && !racers[opponentIndex2].dr_at_line) || (racers[playerIndex].crashed && !racers[playerIndex].dr_at_line))
                    {
                        // If either racer has crashed and is not at the line, any released touch
                        // calls StartRace and all pedal zones are skipped.
                        if(CurrentTouch.phase.Equals(TouchPhase.Ended))
                        {
                            StartRace();
                        }
                    } else {
                        // The bottom-left corner is checked before the clutch strip. So a touch
                        // below 15% height and left of 10% width shifts gear instead of working
                        // the clutch.
                        if((CurrentTouch.position.x < Screen.width * 0.24f) && (CurrentTouch.position.y < Screen.height * 0.15f))
                        {
                            if(CurrentTouch.position.x < Screen.width * 0.12f )
                            {
                                // Shifting only happens on Began and is ignored for automatics.
                                if(!racers[playerIndex].automatic){
                                    if(CurrentTouch.phase.Equals(TouchPhase.Began)){
                                        racers[playerIndex].shift = true;
                                    }
                                   
                                }

                            } else {
                                if(CurrentTouch.phase.Equals(TouchPhase.Began)){
                                    // Nitrous needs to be bought and to have some amount left. It
                                    // stays on until the touch ends.
                                    if(racers[playerIndex].nitrous_bought){
                                        if(racers[playerIndex].nitrous_amount > 0){
                                            racers[playerIndex].doing_nitrous = true;
                                            // The random spin angle is wider with lower tyre
                                            // temperature and lower diff_part_benefit. With both
                                            // at 0, the range runs from -5 to 15. With tire_temp 1
                                            // it is exactly 0.
                                            racers[playerIndex].spin_angle = Random.value*((20-racers[playerIndex].diff_part_benefit)*(1-racers[playerIndex].tire_temp)) - (10-racers[playerIndex].diff_part_benefit/2)*((1-racers[playerIndex].tire_temp)/2f);    
                                        }
                                    }
                                    
                                } else if(CurrentTouch.phase.Equals(TouchPhase.Ended))
                                {
                                    racers[playerIndex].doing_nitrous = false;
                                    
                                }
                            }
                        }else{
                            if((CurrentTouch.position.x < Screen.width*0.1f))
                            {
                                // Any touch on the clutch strip also removes the pit prompt.
                                if(!touch_for_pit_cancelled){
                                    touch_for_pit_cancelled = true;
                                    pit_text_bg.enabled = false;
                                    pit_text.enabled = false;

                                }
                                if(CurrentTouch.phase.Equals(TouchPhase.Began)) { //PRESSED DOWN
                                    foot_on_the_clutch = true;
                                    foot_on_the_clutch_timer = 0;
                                    if(racers[playerIndex].control_enabled){
                                        racers[playerIndex].clutch_release = 0;
                                        SetClutch(CurrentTouch.position.y);
                                        // A clutch dump happens only on a fresh press when the
                                        // clutch was not already held and the car is not a jet. It
                                        // applies a spin angle and an angular kick of -4.3 per
                                        // unit of clutch_amt, less clutch_part_benefit.
                                        if(!racers[playerIndex].clutch && !racers[playerIndex].jet){
                                            //clutch dump
                                            racers[playerIndex].spin_angle = Random.value*((20-racers[playerIndex].diff_part_benefit)*(1-racers[playerIndex].tire_temp)) - (10-racers[playerIndex].diff_part_benefit/2)*((1-racers[playerIndex].tire_temp)/2f);
                                            racers[playerIndex].AngularVelocity.x += (racers[playerIndex].clutch_amt * -4.3f) - racers[playerIndex].clutch_part_benefit;
                                        }
                                        racers[playerIndex].clutch = true;
                                    }
                                    
                                    foot_on_the_clutch_timer = 0;
                                } else if(CurrentTouch.phase.Equals(TouchPhase.Ended)) { //PRESSED LETGO
                                    UpFromClutch();
                                } else { //PRESSED OR LETGO
                                            // A finger that slides into the strip takes up the
                                            // clutch without the dump effect, because the dump
                                            // only runs on Began.
                                            if(!foot_on_the_clutch){  //NOT ALREADY PRESSED
                                            foot_on_the_clutch = true;
                                            foot_on_the_clutch_timer = 0;
                                            }

                                            if(racers[playerIndex].control_enabled){
                                                racers[playerIndex].clutch_release = 0;
                                                SetClutch(CurrentTouch.position.y);
                                                racers[playerIndex].clutch = true;
                                            }
                                }
                            } else if(CurrentTouch.position.x > Screen.width*0.9f ) {

                                // The throttle strip covers the right 10% of the width. Pressing
                                // is ignored while control_enabled is false.
                                if(CurrentTouch.phase.Equals(TouchPhase.Began)) { //PRESSED DOWN
                                    if(racers[playerIndex].control_enabled){
                                        racers[playerIndex].gas = true;
                                        racers[playerIndex].do_idle = false;
                                        SetAccel(CurrentTouch.position.y);
                                    }
                                } else if(CurrentTouch.phase.Equals(TouchPhase.Ended)) { //PRESSED LETGO
                                    UpFromGas();
                                } else { //PRESSED OR LETGO
                                        if(racers[playerIndex].control_enabled){
                                            // A finger moving into the strip starts the gas as if
                                            // freshly pressed.
                                            if(!racers[playerIndex].gas){
                                                racers[playerIndex].gas = true;
                                                racers[playerIndex].do_idle = false;
                                            }
                                            SetAccel(CurrentTouch.position.y);
                                        }
                                }
                            } else if(CurrentTouch.position.y > Screen.height*0.75f) { //CAMERA
                                // The camera row is the top quarter, between the two pedal strips.
                                // Left of 22% width it cycles the camera; from 22% to 33% it
                                // toggles the lock.
                                if(CurrentTouch.phase.Equals(TouchPhase.Ended))
                                {
                                    if(CurrentTouch.position.x < Screen.width*0.22f)
                                    {
                                        changeCamera(-1);
                                    } else if(CurrentTouch.position.x < Screen.width*0.33f)
                                    {
                                        if(cam_lock)
                                        {
                                            cam_lock = false;
                                            PlayerPrefs.SetInt("cam_lock", -1);
                                            cam_lock_img.texture = Resources.Load("Texture/cam_lock_off") as Texture;
                                        } else {
                                            cam_lock = true;
                                            PlayerPrefs.SetInt("cam_lock", 1);
                                            PlayerPrefs.SetInt("cam_type", cam_type); // Start reads it back while locked
                                            cam_lock_img.texture = Resources.Load("Texture/cam_lock_on") as Texture;
                                        }
                                    }
                                }
                            } else {
                            //IF NOT FULL CAM
                                if(cam_type == 0)
                                {   
                                    // A touch on the right 30% above a quarter of the height zooms.
                                    // zoomOut scales from 0 at 25% of the height to 30 at the top.
                                    if(CurrentTouch.position.x > (Screen.width*0.7f) && CurrentTouch.position.y > Screen.height*0.25f)
                                    {
                                        //zoom
                                        if(CurrentTouch.phase.Equals(TouchPhase.Ended)) { //PRESSED LETGO
                                                    // Releasing in the zoom area also ends gas, so a gas
                                                    // finger dragged inward does not leave the throttle
                                                    // held.
                                                    UpFromGas();
                                                }
                                            // Example: a touch at 62.5% of the height gives
                                            // 0.375/0.75 of the range, which is a zoomOut of 15.
                                            zoomOut = 30*((CurrentTouch.position.y - Screen.height*0.25f)/(Screen.height*0.75f));
                                            zoom_img_rt.anchoredPosition = new Vector2(zoom_img_rt.anchoredPosition.x, CurrentTouch.position.y);
                                    } else {
                                        // Releases in the right half or the lower-left quarter
                                        // still end the gas or clutch. This stops a finger that
                                        // slid off a pedal strip from leaving the pedal stuck.
                                        if(CurrentTouch.position.x > Screen.width*0.5f)
                                        {
                                            if(CurrentTouch.phase.Equals(TouchPhase.Ended)){ //PRESSED LETGO
                                                UpFromGas();
                                            }
                                        }else if(CurrentTouch.position.y < Screen.height*0.5f)
                                        {
                                            if(CurrentTouch.phase.Equals(TouchPhase.Ended))
                                            { //PRESSED LETGO
                                                UpFromClutch();
                                            }
                                                
                                        }

                                    }
                                } else {
                                //IF CAM WIDE OPEN
                                    if(CurrentTouch.position.x > Screen.width*0.5f)
                                    {
                                        if(CurrentTouch.phase.Equals(TouchPhase.Ended)){ //PRESSED LETGO
                                                        UpFromGas();
                                        }
                                    }else if(CurrentTouch.position.y < Screen.height*0.5f)
                                    {
                                        if(CurrentTouch.phase.Equals(TouchPhase.Ended))
                                        { //PRESSED LETGO
                                            UpFromClutch();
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
    /// Ends throttle input: it plays the lift-off sound, resets the flame delay, drops gas and
    /// clutch, and switches the racer to idle. Nothing happens while control_enabled is false.
    /// </summary>
    private void UpFromGas(){
        if(racers[playerIndex].control_enabled){
                
            // For non-jets that have not played the doppler sound, idle_hold is raised to 1.3 only
            // around the playSound call and then set back to 0.
            if(!racers[playerIndex].played_doppler && !racers[playerIndex].jet){
                racers[playerIndex].purpose = racers[playerIndex].play; 
                racers[playerIndex].toPlay = racers[playerIndex].SOUND_AFOSTOP;
                racers[playerIndex].idle_hold = 1.3f;
                racers[playerIndex].playSound();
                racers[playerIndex].idle_hold = 0;
                racers[playerIndex].alcohol_pop_timer = 1000;
            }
            // With the clutch partly in, the same sound plays again, and here idle_hold is left at
            // 1.3.
            if(racers[playerIndex].clutch_amt > 0){
                //lifting / sliping the clutch on backfire causing
                racers[playerIndex].purpose = racers[playerIndex].play; 
                racers[playerIndex].toPlay = racers[playerIndex].SOUND_AFOSTOP;
                racers[playerIndex].idle_hold = 1.3f;
                racers[playerIndex].playSound();
            }
            racers[playerIndex].flame_delay = racers[playerIndex].flame_delay_start;

            racers[playerIndex].gas = false;
            racers[playerIndex].clutch = false;
            racers[playerIndex].do_idle = true;
            // The throttle amount is recomputed from the current touch's height, so CurrentTouch
            // must be the touch that triggered the release.
            SetAccel(CurrentTouch.position.y);
        }
    }

    /// <summary>
    /// Releases the clutch by setting clutch_release to 1 and clearing the helper text. Unlike
    /// UpFromGas, it does not check control_enabled or clear the clutch flag.
    /// </summary>
    private void UpFromClutch(){
            foot_on_the_clutch = false;
            racers[playerIndex].clutch_release = 1;
            clutch_helper_text.text = string.Empty;
    }
    /// <summary>
    /// Runs the remaining bracket rounds. Every CalculateRaceResults call raises round by one, so
    /// the loop stops at round 4. The loss branch there sets my_last_bracket to -1, so later rounds
    /// are simulated without the player.
    /// </summary>
    public void FinishRace(){
        while(round < 4){
            CalculateRaceResults();
        }
    }

    /// <summary>
    /// Saves racer x's motor part health to PlayerPrefs. Each key includes the installed part id
    /// motor_part[slot], so the health is kept per fitted part.
    /// </summary>
    public void AccelSave(int x){
        // Saves the four entries of the slot numbered by bore, then entry 0 of slots 2 and 3, then
        // four entries each for slots 4 to 7.
        for( int pt = 0; pt < 4; pt ++){
                    PlayerPrefs.SetFloat("pC["+racers[x].DragsterClass+"]["+racers[x].DragsterIndex+"]["+racers[x].MotorIndex+"]["+racers[x].bore+"]["+racers[x].motor_part[racers[x].bore]+"]["+pt+"]", (float)racers[x].motor_part_health[racers[x].bore][pt]);
                }
                PlayerPrefs.SetFloat("pC["+racers[x].DragsterClass+"]["+racers[x].DragsterIndex+"]["+racers[x].MotorIndex+"][2]["+racers[x].motor_part[2]+"][0]", (float)racers[x].motor_part_health[2][0]);
                PlayerPrefs.SetFloat("pC["+racers[x].DragsterClass+"]["+racers[x].DragsterIndex+"]["+racers[x].MotorIndex+"][3]["+racers[x].motor_part[3]+"][0]", (float)racers[x].motor_part_health[3][0]);
                for(int mp = 4; mp < 8; mp++){
                    for(int pt = 0; pt < 4; pt ++){
                        PlayerPrefs.SetFloat("pC["+racers[x].DragsterClass+"]["+racers[x].DragsterIndex+"]["+racers[x].MotorIndex+"]["+mp+"]["+racers[x].motor_part[mp]+"]["+pt+"]", (float)racers[x].motor_part_health[mp][pt]);
                    }
                }
    }

    /// <summary>
    /// Maps a touch height to throttle, with full throttle at the bottom. The bottom 5% of the
    /// screen is treated as the bottom edge. Example: height 1000 and touch y 525 give t 475 and
    /// accel_amt (950-475)/950 = 0.5.
    /// </summary>
    private void SetAccel(float t){

        t = t - Screen.height*0.05f;
        if(t < 0)
        {
            t = 0;
        }

        racers[playerIndex].accel_amt = (Screen.height*0.95f - t)/(Screen.height*0.95f);;       
        // ThrottlePosition is the same fraction scaled by totalForce.
        racers[playerIndex].ThrottlePosition = totalForce*((Screen.height*0.95f - t)/(Screen.height*0.95f));       
        // The text colour moves from yellow at no throttle to cyan at full throttle.
        accel_text.color = new Color(1-racers[playerIndex].accel_amt, 1, racers[playerIndex].accel_amt);

    }
    /// <summary>
    /// Maps a touch height to clutch_amt, which is highest at the top. The top 5% counts as full.
    /// Example: y 450 on a 1000-pixel screen gives (450+50)/1000 = 0.5, and the bottom edge gives
    /// 0.05.
    /// </summary>
    private void SetClutch(float t){


        t = t + Screen.height*0.05f;
        if(t > Screen.height){
            t = Screen.height;
        }
        racers[playerIndex].clutch_amt = t/Screen.height;       
    }

    /// <summary>
    /// Sets the prize share for reaching round x. A foul start pays nothing unless x is above 1.
    /// </summary>
    public void CalculatePayout(int x){

            if(!racers[playerIndex].foulStart || x > 1){
                win_amt = AdjustMoneyAmtToLevel(season_tournament_prize[league][next_race]);
                // The league prize is divided by the slot count of round x, so a round with fewer
                // slots pays a bigger share.
                win_amt/=tourn[x].Length;
                payout_popup_on = true;
                do_payout = true;
            } else {
                win_amt = 0;
                payout_popup_on = false;
                do_payout = false;
            }
    }

    /// <summary>
    /// Moves the tournament on by one round. round is raised first and every later index is based
    /// on the new value.
    /// </summary>
    public void CalculateRaceResults(){
        round++;
        
        // Any exception while reading time_to_next_race, such as an index past its end, falls back
        // to 10.
        try {
            bracket_time = time_to_next_race[round-1];
        } catch {
            bracket_time = 10;
        }
        show_bracket = true;
        bool opponent_in_next_slot = false;
        if(round < 4){
              count_bracket_time = true;

              // Fills round-1 from the pairs in round-2: slot b takes the winner of slots 2b and
              // 2b+1. The player's slot is settled by myDriverWon instead of being simulated.
              for(int b = 0; b < tourn[round-1].Length; b++){

                     
                        
                        if(b == my_last_bracket){
                        //ITS ME!
                            if(warn_about_quitting){
                                my_last_bracket = -1;
                                tourn[round-1][b] = my_opponent;
                                race_points[0][myIndex] = 0;
                            }else if(myDriverWon == -1){   
                                my_last_bracket = -1;
                                tourn[round-1][b] = my_opponent;
                                // A loss in the first round without crossing the finish earns no
                                // points. Otherwise the loser gets that round's points.
                                if(round == 2 && !racers[playerIndex].crossed_finish){
                                    race_points[0][myIndex] = 0;
                                } else {
                                    race_points[0][myIndex] = round_points[round-2];
                                }
                            } else {
                                // Level points are given only when my_fb_id is not the literal
                                // string "null". For example, winning into round 3 gives 150.
                                if(!my_fb_id.Equals("null")){
                                    level_point_count+=50*round;
                                } 
                                // my_last_bracket is the slot in the next round, so b/2. An odd b
                                // means the opponent is already placed at b-1. An even b leaves
                                // opponent_in_next_slot set, so the next simulated slot sets my_opponent.
                                my_last_bracket = b/2;
                                tourn[round-1][b] = myIndex;
                                // The beaten opponent's points are assigned rather than added.
                                race_points[0][my_opponent] = round_points[round-2];
                                    if(b % 2 > 0){
                                      myD_to_set_in_goToRace = 0;
                                      opD_to_set_in_goToRace = 1;
                                      my_opponent = tourn[round-1][b-1];
                                    } else {
                                      opponent_in_next_slot = true;
                                      myD_to_set_in_goToRace = 1;
                                      opD_to_set_in_goToRace = 0;
                                    }
                            }
                        } else {
                        //NPC VS. NPC
                            
                            if(FindCPUWinner(tourn[round-2][0+b*2],tourn[round-2][1+b*2]) == tourn[round-2][0+b*2]){
                                tourn[round-1][b] = tourn[round-2][0+b*2];
                                int temp_pt = 0;
                                // In the first simulated round, the loser gets no points one time
                                // in 15, because Random.Range(0,15) returns 0 to 14.
                                if(round-2 == 0){
                                                    if(Random.Range(0,15) > 0){
                                                        temp_pt = round_points[round-2];
                                                    }
                                                } else {
                                                    temp_pt = round_points[round-2];
                                                }

                                race_points[0][tourn[round-2][1+b*2]] += temp_pt;
                                // If the player won from an even slot, the first simulated winner
                                // after that slot becomes the next opponent.
                                if(opponent_in_next_slot){                                         
                                    opponent_in_next_slot = false;
                                    my_opponent = tourn[round-1][b];                 
                                                                        
                                }
                            }else{
                                tourn[round-1][b] = tourn[round-2][1+b*2];
                                 int temp_pt = 0;
                                if(round-2 == 0){
                                                    if(Random.Range(0,15) > 0){
                                                        temp_pt = round_points[round-2];
                                                    }
                                                } else {
                                                    temp_pt = round_points[round-2];
                                                }

                                race_points[0][tourn[round-2][0+b*2]] += temp_pt;
                                if(opponent_in_next_slot){                                           
                                    opponent_in_next_slot = false;
                                    my_opponent = tourn[round-1][b];                  
                                                                        
                                }
                            }
                        }
              }

                        opponent_in_next_slot = false;

                        // The completed round is saved slot by slot, so the bracket can be
                        // restored.
                        for(int z = 0; z < tourn[round-1].Length; z++){
                          PlayerPrefs.SetInt("tourn[" + (round-1) + "][" + z + "]", tourn[round-1][z]);
                        }
                    BracketSetName(round-1);
        } else {
                
                count_bracket_time = false;

                  // my_last_bracket is 0 only when the player reached the final.
                  if(my_last_bracket == 0){

                    // Quitting the final gives the other finalist 300 points and the title, and
                    // the player 0.
                    if(warn_about_quitting_tournament){

                        show_bracket = false;
                        race_over = true;
                        race_points[0][myIndex] = 0;
                                if(tourn[2][0] == myIndex){
                                    race_points[0][tourn[2][1]] = 300;
                                    tourn[3][0] = tourn[2][1];
                                } else {
                                    race_points[0][tourn[2][0]] = 300;
                                    tourn[3][0] = tourn[2][0];
                                }
                                BuildStandingsArray(true);

                    } else if(myDriverWon == 1){
                        if(!my_fb_id.Equals("null")){
                            level_point_count+=200;
                        } 
                        show_bracket = false;
                        race_over = true;
                        race_points[0][myIndex] = 300;
                        tourn[3][0] = myIndex;
                        if(tourn[2][0] == myIndex){
                            race_points[0][tourn[2][1]] = 200;
                        } else {
                            race_points[0][tourn[2][0]] = 200;
                        }
                        BuildStandingsArray(true);
                    }else {
                        show_bracket = false;
                        race_over = true;
                        race_points[0][myIndex] = 200;
                            if(tourn[2][0] == myIndex){
                                race_points[0][tourn[2][1]] = 300;
                                tourn[3][0] = tourn[2][1];
                            } else {
                                race_points[0][tourn[2][0]] = 300;
                                tourn[3][0] = tourn[2][0];
                            }
                        BuildStandingsArray(true);
                    }
                    

               } else {
                    // Without the player, the final between the two slots in round-2 is simulated.
                    // The winner adds round_points[round-1] and the loser adds
                    // round_points[round-2].
                    show_bracket = false;
                    race_over = true;
                      if(FindCPUWinner(tourn[round-2][0],tourn[round-2][1]) == tourn[round-2][0]){
                            tourn[round-1][0] = tourn[round-2][0];
                            race_points[0][tourn[round-2][0]]+= round_points[round-1];
                            race_points[0][tourn[round-2][1]]+= round_points[round-2];
                      }else{
                            tourn[round-1][0] = tourn[round-2][1];
                            race_points[0][tourn[round-2][0]]+= round_points[round-2];
                            race_points[0][tourn[round-2][1]]+= round_points[round-1];
                      }
                    BuildStandingsArray(true);
               }
        }

        // At most one level is gained per call, up to level 9. From level 3 on, the car is
        // switched to manual gears.
        if(!my_fb_id.Equals("null") && level < 9 && level_point_count > level_points[level+1]){
            audio.PlayOneShot(levelup);
            level++;
            if(level > 2){
                racers[playerIndex].automatic = false;
                PlayerPrefs.SetInt("automatic", 0);
                main_setting_text[1].text = "MAN";
                main_setting_text_bg[1].text = "MAN";
            }
            driver_level.text = "LVL: " + level_name[level];
            driver_level_bg.text = "LVL: " + level_name[level];
            PlayerPrefs.SetInt("level", level);
            PlayerPrefs.SetInt("level_point_count", level_point_count);
            did_a_level_up = true;
        }
        // After more than 10 wins, steering is turned on unless steer_touched_off is set.
        if(won > 10 && !steer_touched_off){
            racers[playerIndex].steering = true;
            PlayerPrefs.SetInt("steer", 1);
            main_setting_text[0].text = "ON";
            main_setting_text_bg[0].text = "ON";
        }
    }

    /// <summary>
    /// Picks a winner from hp multiplier and reaction. The weaker racer's chance is level ratio
    /// minus 0.5, or 0.25 when the racer amounts ratio is under 0.75. For example, levels 1.0 and
    /// 0.8 give a 0.3 chance, so the stronger racer wins about 70% of the time. Levels fall
    /// below 0 with an hp multiplier under about 0.8; when the stronger level is not above 0 the
    /// ratio is taken the other way round (-0.1 and -0.125 also give 0.3).
    /// </summary>
    public int FindCPUWinner(int t, int b){
        int winner = 0;
                // Example: an hp multiplier of 1.0 and a reaction of 0.5 give a level of 0.2+0.05
                // = 0.25.
                float t_level = plr_hp_mult[t] - 0.8f + ((1f - plr_reaction[t])/10f); 
                float b_level = plr_hp_mult[b] - 0.8f + ((1f - plr_reaction[b])/10f);
                if(t_level > b_level){
                // These ratios read the firstRacerAmount and secondRacerAmount fields, not values
                // taken from t or b. dr_delta_pct is a field that this method overwrites.
                if(secondRacerAmount/firstRacerAmount < 0.75f){
                      dr_delta_pct = 0.25f;
                    } else {
                      dr_delta_pct = (t_level > 0 ? b_level/t_level : t_level/b_level) - 0.5f;
                    }

                    // Random.Range(0,100) returns 0 to 99, so a chance of 0.3 means the weaker
                    // racer wins on 30 of 100 values.
                    if(Random.Range(0,100) < (dr_delta_pct*100)){
                        winner = b;
                    } else {
                        winner = t;
                    }
                } else if(b_level > t_level){
                    if(firstRacerAmount/secondRacerAmount < 0.75f){
                      dr_delta_pct = 0.25f;
                    } else {
                      dr_delta_pct = (b_level > 0 ? t_level/b_level : b_level/t_level) - 0.5f;
                    }
                    if(Random.Range(0,100) < (dr_delta_pct*100)){
                        winner = t;
                    } else {
                        winner = b;
                    }
                    
                } else {
                    // On equal levels, Random.Range(0,99) gives 0 to 98. Values 51 to 98 pick t,
                    // so t wins on 48 of 99 and b on 51.
                    if(Random.Range(0,99) > 50){
                        winner = t;
                    } else {
                        winner = b;
                    }
                }
        return winner;
    }
    /// <summary>
    /// Picks the top three season point totals into season_winners, then adds the player's season
    /// points to the career total.
    /// </summary>
    public void CalculateSeasonWinners(){
            holder.Clear();
            for(int w = 0; w < 3; w++){
                int max_pts = 0;
                int num = 0;
                // Racers already placed are skipped. The strict greater-than means a tie goes to
                // the lower index.
                for(int i = 0; i < 8; i++){
                        if(!holder.Contains(i)){
                            if(race_points[1][i] > max_pts){
                                max_pts = race_points[1][i];
                                num = i;
                            }
                        }

                }
                // A top-three finish gives the payout for its place and switches the tree setting
                // to PRO.
                if(num == myIndex){
                    season_winner = true;
                    season_winnings = season_payout[competition_level][w];
                    settings_tree.text = "PRO";
                    PlayerPrefs.SetInt("tree_type", 1);
                    settings_tree.text = "PRO";
                    main_setting_text[2].text = "PRO";
                    main_setting_text_bg[2].text = "PRO";
                    
                }
                season_winners[w] = num;
                holder.Add(num);
            }
            points += race_points[1][myIndex];
            main_points_bg.text = "PTS: " + points;
            main_points.text = "PTS: " + points;
            PlayerPrefs.SetInt("points", points);
            // A career total above 2000 points also switches on the pro tree permanently.
            if(points > 2000){
                pro_tree = true;
                PlayerPrefs.SetInt("tree_type", 1);
                settings_tree.text = "PRO";
                main_setting_text[2].text = "PRO";
                main_setting_text_bg[2].text = "PRO";
            }
    }

    /// <summary>Pays a tournament car's repair: a spare or bought tyre set, or the fixed parts; closes the repair screen.</summary>
    private void PayRepair(){
        if(racers[playerIndex].tires_failed){
            int tire_sets_left = PlayerPrefs.GetInt("tire_amount[" + racers[playerIndex].t_type + "]", 0);
            if(tire_sets_left > 0){
                tire_sets_left--;
                PlayerPrefs.SetInt("tire_amount[" + racers[playerIndex].t_type + "]", tire_sets_left);
                racers[playerIndex].tire_condition = 1.0f;
                PlayerPrefs.SetInt("tire_condition[" + racers[playerIndex].DragsterClass + "][" + racers[playerIndex].DragsterIndex + "]", 1);

            } else {
                money_add = true;
                // The charge is added to money_to_add rather than assigned, so it stacks with
                // anything already pending.
                money_to_add += -TLib.tire_cost[racers[playerIndex].t_type];
                if(money < (money_to_add*-1)){
                    money_to_add+=(int)(money*-0.1f);
                }
                racers[playerIndex].tire_condition = 1.0f;
                PlayerPrefs.SetInt("tire_condition[" + racers[playerIndex].DragsterClass + "][" + racers[playerIndex].DragsterIndex + "]", 1);

            }
        }else {
            money_add = true;
            // If this comparison fails, a quarter of current money is charged in place of
            // fix_cost.
            if(money > (racers[playerIndex].fix_cost*-1)){
                money_to_add+=-racers[playerIndex].fix_cost;
            } else {
                money_to_add+=(int)(money*-0.25f);
            }
            for(int i = 0; i < 4; i++){
                PlayerPrefs.SetFloat("part_condition[" + racers[playerIndex].DragsterClass + "][" + racers[playerIndex].DragsterIndex + "][" + i + "]", 1f);
                racers[playerIndex].part_condition[i] = 1.0f;
            }

        }

        show_repair = false;
    }
}
