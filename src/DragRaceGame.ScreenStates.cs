/*
 * Moves the game between its screens, each identified by a small integer state, and shows, hides
 * and refreshes the canvases and 3D scenery for each. ChangeState first tears down the screen
 * being left, then builds the target screen, and records both the previous and the new state. The
 * Enable and Disable helpers mostly toggle one canvas, but the pit, settings, net, shop and dyno
 * ones also refill their widgets from the player's racer (racers[playerIndex]), the shop dragster
 * menudrs or PlayerPrefs. Shared fields such as shop_view, last_other, dyno_ran and net carry
 * state between these helpers and later calls.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using ChartboostSDK;

public partial class DragRaceGame : MonoBehaviour, IStoreListener {
  /// <summary>
  /// Switched off when the shop opens and back on when it closes, always together with PlayerLight.
  /// </summary>
  Light mainLight;
  /// <summary>
  /// c is the state being left and t the target. The leaving switch runs first, so the entering
  /// switch can turn back on anything it hid; for example, leaving 2 hides the background, and
  /// entering 1 turns it back on. A number with no case does nothing in that switch.
  /// </summary>
  void ChangeState(int c, int t){ // current, to
    last_state = c;
    switch (c){
      case 0:
        break;
      case 1:
        break;
      case 2:
        DisableBG();
        DisableSeason();
        break;
      // Parks the auto practice panel off screen at (-3000, -3000), and resets and hides the
      // player's dragster before DisableShop turns the scene lights back on.
      case 3: // shop back to garage
        auto_practice_opened = false;
        auto_practice_bg_rt.anchoredPosition = new Vector2(-3000, -3000);
        racers[playerIndex].SetDragster(0);
        racers[playerIndex].Hide();
        DisableShop();
        break;
      case 4: // net
        DisableNet();
        break;
      case 5: // off showroom
        DisableShowRoom();
        break;
      case 6: // off pit
        DisablePit();
        break;
      case 7: // off settings
        DisableSettings();
        // The main menu's short labels follow the toggles made on the settings screen.
        if (racers[playerIndex].steering){
          // Each label is written to both main_setting_text and main_setting_text_bg, so the two
          // copies always show the same value.
          main_setting_text[0].text = "ON"; main_setting_text_bg[0].text = "ON";
        }else{
          main_setting_text[0].text = "OFF"; main_setting_text_bg[0].text = "OFF";
        }
        if (racers[playerIndex].automatic){
          main_setting_text[1].text = "AUT"; main_setting_text_bg[1].text = "AUT";
        }else{
          main_setting_text[1].text = "MAN"; main_setting_text_bg[1].text = "MAN";
        }
        if (pro_tree){
          main_setting_text[2].text = "PRO"; main_setting_text_bg[2].text = "PRO";
        }else{
          main_setting_text[2].text = "STD"; main_setting_text_bg[2].text = "STD";
        }
        break;
      case 8: // main to garage
        main_left_x = -176;
        main_right_x = 176;
        DisableMain();
        break;
    }

    switch (t){
      // Of the canvases handled here, only the play UI is left on; the background, menus and every
      // season view are hidden.
      case 0:
        menubutton_text[0].color = Color.white;
        menubutton_top_left[0].enabled = false; menubutton_top_left[1].enabled = false;
        DisableBG();
        DisablePayout();
        DisableBracket();
        DisableSeason();
        DisableSeasonOver();
        DisableStandings();
        DisableMenuButtons();
        DisableSeasonOver();
        EnablePlay();
        break;
      case 1:
        // The first menu button turns red only when coming from the season screen with the chosen
        // racer's tires below 0.2. Coming from season with tires at 0.2 or more leaves its colour
        // as it was.
        if (c == GAME_SEASON){
          if (racers[myD_to_set_in_goToRace].tire_condition < 0.2f){
            menubutton_text[0].color  = Color.red;
          }
        }else{
          menubutton_text[0].color = Color.white;
        }
        EnableBG();
        DisablePlay();
        DisableSeason();
        DisableSeasonOver();
        DisablePayout();
        DisableBracket();
        menubutton_top_left[0].enabled = true; menubutton_top_left[1].enabled = true;
        EnableMenuButtons();
        load_first_bracket = true;
        break;
      case 2: // season canvas, from main
        menubutton_text[0].color = Color.white;
        // checking_standings marks a return from the standings view; it is cleared and no ad is
        // counted. Otherwise the counter counts entries. For example, from 0, two entries from the
        // bracket raise it to 1 and then 2, and the third shows an interstitial and resets it to
        // 0.
        if (!checking_standings){
          if (!ads_stopped) {
            if (c == GAME_BRACKET && go_show_int_ad > 1){
              go_show_int_ad = 0;
              Chartboost.didDismissInterstitial += didDismissInterstitial;
              Chartboost.showInterstitial(CBLocation.Default);
            }else{
              go_show_int_ad++;
            }
          }
        }else{ checking_standings = false;
        }
        // With no race run yet a new season starts. Otherwise players are rebuilt, and eight
        // race_points[1] values (default 0) and nine trophy values (default -1) are reloaded from
        // PlayerPrefs.
        if (next_race == 0){
          NewSeason();
        }else{
          CreatePlayers(false);
          for (int i = 0; i < 8; i ++){
            race_points[1][i] = PlayerPrefs.GetInt("race_points[1]["+i+"]", 0);
          }
          for (int i = 0; i < 9; i++){
            trophy[i] = PlayerPrefs.GetInt("trophy["+i+"]", -1);
          }
        }
        menubutton_top_left[0].enabled = false; menubutton_top_left[1].enabled = false;
        EnableBG();
        DisablePayout();
        DisablePlay();
        DisableBracket();
        DisableStandings();
        DisableMenuButtons();
        DisableSeasonOver();
        DisableShop();
        SetSeasonInfo();
        // The middle button names the last "other" screen only when ads are stopped; otherwise it
        // stays blank.
        if (ads_stopped){
            SetMenuButtons("MAIN", other_type[last_other], "PRACTICE");
        }else{
            SetMenuButtons("MAIN", string.Empty, "PRACTICE");
        }
        EnableMenuButtons();
        EnableSeason();
        break;
      case 3: // to shop
        // The venue is torn down before the shop scene is shown. ChangeShopView runs with
        // shop_view 1, and EnableShop then sets shop_view back to 0.
        if (venue_loaded){
          DestroyVenue();
        }
        shop_view = 1;
        ChangeShopView();
        DisableBG();
        DisablePayout();
        DisablePlay();
        DisableBracket();
        DisableStandings();
        DisableMenuButtons();
        DisableSeasonOver();
        DisableSeason();
        EnableShop();
        last_other = 0;
        SetMenuButtons("MAIN", string.Empty, "SEASON");
        EnableMenuButtons();
        break;
      case 4: // to net from main
        EnableBG();
        DisablePlay();
        DisableMain();
        EnableNet();
        SetMenuButtons("MAIN", string.Empty, string.Empty);
        EnableMenuButtons();
        break;
      case 5: // to showroom from main
        // Showroom dragsters are built once, on first entry, and the flag stops them being built
        // again.
        if (!created_showroom_dragsters){
          CreateShowRoomDragsters();
        }
        ChangeShowroomDragsters(0);
        // When showroom_dC is 3 and ads are not stopped, the no-ads notice is shown and only
        // PlayerLight lights the scene, at 0.8. Otherwise the directional light is turned to
        // tod_rotation[1] at full intensity, with ambient at 0.43.
        if (showroom_dC == 3 && !ads_stopped){
          showroom_no_ads.enabled = true;
          showroom_no_ads_text.enabled = true;
          DirectionalLight.intensity = 0.0f;
          RenderSettings.ambientIntensity = 0.0f;
          PlayerLight.intensity = 0.8f;
        }else{
          DirectionalLight.transform.rotation = Quaternion.Euler(tod_rotation[1]);
          DirectionalLight.intensity = 1.0f;
          RenderSettings.ambientIntensity = 0.43f;

        }
        if (venue_loaded){
          DestroyVenue();
        }
        DisableBG();
        EnableShowRoom();
        // The menu buttons get their labels here, but this case does not enable their canvas.
        last_other = 1;
        SetMenuButtons("MAIN", string.Empty, "SEASON");
        break;
      case 6: // to pit from bracket
        menubutton_text[0].color = Color.white;
        DisableBracket();
        EnableBG();
        EnablePit();
        last_other = 1;
        SetMenuButtons(string.Empty, string.Empty, "RACE");
        EnableMenuButtons();
        break;
      case 7: // to settings
        DisableBracket();
        DisableShop();
        EnableBG();
        EnableSettings();
        last_other = 1;
        SetMenuButtons(string.Empty, string.Empty, "OK");
        EnableMenuButtons();
        break;
      case 8: // to main from garage
        menubutton_top_left[0].enabled = false; menubutton_top_left[1].enabled = false;
        DisableNet();
        DisableSeason();
        DisablePayout();
        DisablePlay();
        DisableBracket();
        DisableStandings();
        DisableSeasonOver();
        SetMenuButtons(string.Empty, string.Empty, string.Empty);
        DisableShop();
        EnableBG();
        EnableMain();
        break;
    }

    // state is written only after both switches, so any code they call that reads state still sees
    // the old screen.
    state = t;
  }

  void DisablePlay(){
    play_ui.enabled = false;
  }

  void EnablePlay(){
    play_ui.enabled = true;
  }

  void DisablePayout(){
    payout_ui.enabled = false;
  }

  void EnablePayout(){
    payout_ui.enabled = true;
  }

  void EnableSeason(){
    season_ui.enabled = true;
  }

  void DisableSeason(){
    season_ui.enabled = false;
  }

  /// <summary>
  /// Shows the same three settings as the main menu labels, in their long forms.
  /// </summary>
  void EnableSettings(){
    settings_ui.enabled = true;
    if (racers[playerIndex].steering){
      settings_steer.text = "ON";
    }else{
      settings_steer.text = "OFF";
    }
    if (racers[playerIndex].automatic){
      settings_shift.text = "AUTO";
    }else{
      settings_shift.text = "MANUAL";
    }
    if (pro_tree){
      settings_tree.text = "PRO";
    }else{
      settings_tree.text = "STANDARD";
    }
  }

  void DisableSettings(){
    settings_ui.enabled = false;
  }

  /// <summary>
  /// Needle angle is the amount times 180 degrees around z, so a condition of 0.5 gives 90 degrees
  /// and 1.0 gives 180.
  /// </summary>
  void EnablePit(){
    pit_ui.enabled = true;

    for (int i = 0; i < 4; i++){ // on 4 must check if nos exists
      pit_condition_amt[i] = racers[playerIndex].part_condition[i];
      pit_condition_gauge_needle[i].transform.rotation = Quaternion.Euler(new Vector3(0, 0, pit_condition_amt[i] * 180.0f));
    }
    // All six widgets of slot 4 are shown or hidden together, depending on whether the NOS part
    // was bought.
    if (racers[playerIndex].part_bought[PLib.GP_NOS[0]][PLib.GP_NOS[1]] == 1){
      pit_condition_amt[4] = racers[playerIndex].nitrous_amount;
      pit_condition_gauge_needle[4].transform.rotation = Quaternion.Euler(new Vector3(0, 0, pit_condition_amt[4] * 180.0f));
      pit_condition_gauge[4].enabled = true;
      pit_condition_gauge_needle[4].enabled = true;
      pit_bg[4].enabled = true;
      pit_name[4].enabled = true;
      pit_cost[4].enabled = true;
      pit_type[4].enabled = true;
    }else{
      pit_condition_gauge[4].enabled = false;
      pit_condition_gauge_needle[4].enabled = false;
      pit_bg[4].enabled = false;
      pit_name[4].enabled = false;
      pit_cost[4].enabled = false;
      pit_type[4].enabled = false;
    }
    UpdatePitTires();
  }

  /// <summary>
  /// Index 5 shows the mounted tire type. The two alternate slots show the other two of the three
  /// types (0 slicks, 1 street radial, 2 slick radial). pit_tire_alt_type holds which type each slot
  /// stands for, so picking a slot can mount that type.
  /// </summary>
  void UpdatePitTires(){
    // The mounted tire's texture is loaded by name from Resources under Texture/Parts.
    pit_type[5].texture = Resources.Load("Texture/Parts/"+TLib.tire_texture_string[racers[playerIndex].t_type]) as Texture;
    pit_condition_amt[5] = racers[playerIndex].tire_condition;
    pit_condition_gauge_needle[5].transform.rotation = Quaternion.Euler(new Vector3(0, 0, pit_condition_amt[5] * 180.0f));
    pit_cost[5].text = "("+tire_amount[racers[playerIndex].t_type]+")";
    // The mounted type's tire count is saved to PlayerPrefs on every refresh.
    PlayerPrefs.SetInt("tire_amount["+racers[playerIndex].t_type+"]", tire_amount[racers[playerIndex].t_type]);
    if (racers[playerIndex].t_type == 0){// slicks
      pit_tire_img_alt[0].texture = Resources.Load("Texture/Parts/"+TLib.tire_texture_string[1]) as Texture;
      pit_tire_amt_alt[0].text = "("+tire_amount[1]+")";
      pit_tire_alt_type[0] = 1;
      pit_tire_img_alt[1].texture = Resources.Load("Texture/Parts/"+TLib.tire_texture_string[2]) as Texture;
      pit_tire_amt_alt[1].text = "("+tire_amount[2]+")";
      pit_tire_alt_type[1] = 2;
    }else if (racers[playerIndex].t_type == 1){ // street radial
      pit_tire_img_alt[0].texture = Resources.Load("Texture/Parts/"+TLib.tire_texture_string[0]) as Texture;
      pit_tire_amt_alt[0].text = "("+tire_amount[0]+")";
      pit_tire_alt_type[0] = 0;
      pit_tire_img_alt[1].texture = Resources.Load("Texture/Parts/"+TLib.tire_texture_string[2]) as Texture;
      pit_tire_amt_alt[1].text = "("+tire_amount[2]+")";
      pit_tire_alt_type[1] = 2;
    }else{ // slick radial
      pit_tire_img_alt[0].texture = Resources.Load("Texture/Parts/"+TLib.tire_texture_string[0]) as Texture;
      pit_tire_amt_alt[0].text = "("+tire_amount[0]+")";
      pit_tire_alt_type[0] = 0;
      pit_tire_img_alt[1].texture = Resources.Load("Texture/Parts/"+TLib.tire_texture_string[1]) as Texture;
      pit_tire_amt_alt[1].text = "("+tire_amount[1]+")";
      pit_tire_alt_type[1] = 1;
    }
  }

  /// <summary>
  /// Turns the needles only and leaves slot visibility alone. Without NOS the nitrous needle keeps
  /// its old angle.
  /// </summary>
  void UpdatePitNeedles(){
    for (int i = 0; i < 4; i++){
      pit_condition_amt[i] = racers[playerIndex].part_condition[i];
      pit_condition_gauge_needle[i].transform.rotation = Quaternion.Euler(new Vector3(0, 0, pit_condition_amt[i] * 180.0f));
    }
    if (racers[playerIndex].part_bought[PLib.GP_NOS[0]][PLib.GP_NOS[1]] == 1){
      pit_condition_amt[4] = racers[playerIndex].nitrous_amount;
      pit_condition_gauge_needle[4].transform.rotation = Quaternion.Euler(new Vector3(0, 0, pit_condition_amt[4] * 180.0f));
    }
    pit_condition_amt[5] = racers[playerIndex].tire_condition;
    pit_condition_gauge_needle[5].transform.rotation = Quaternion.Euler(new Vector3(0, 0, pit_condition_amt[5] * 180.0f));
  }

  void DisablePit(){
    pit_ui.enabled = false;
  }

  void EnableBracket(){
    bracket_canvas.enabled = true;
    // Sibling index 0 makes the menu buttons the first child under their parent, so later siblings
    // draw over them.
    menubutton_ui.transform.SetSiblingIndex(0);
  }

  void DisableBracket(){
    bracket_canvas.enabled = false;
  }

  void EnableMain(){
    main_ui.enabled = true;
  }

  void DisableMain(){
    main_ui.enabled = false;
  }

  void EnableNet(){
    net_ui.enabled = true;
    // DisableNet closed the last connection, so each entry opens a new one.
    load_net_first = true;

    // Slot 3 is the custom game, and its labels start hidden. Slots 0 to 2 have their received
    // flags cleared and their panels deactivated.
    net_game_name[3].enabled = false; net_game_name_bg[3].enabled = false;
    net_game_et[3].enabled = false; net_game_et_bg[3].enabled = false;
    net_game_img[3].enabled = false;
    net_game_no[3].enabled = false; net_game_no_bg[3].enabled = false;

    for (int i = 0; i < 3; i++){
      net_game_rx[i] = false;
      net_game_panel_go[i].SetActive(false);
    }
    // Above 10000 the custom wager is fixed at 5000; otherwise it is 10% of money, truncated. So
    // 8000 gives 800, 10000 gives 1000, and 10001 gives 5000.
    if (money > 10000){
      net_game_custom_wager = 5000;
    }else{
      net_game_custom_wager = (int) (money * 0.1f);
    }
    net_game_wager[3].text = "WAGER $"+net_game_custom_wager;
    net_game_wager_bg[3].text = "WAGER $"+net_game_custom_wager;
  }

  void DisableNet(){
    net_ui.enabled = false;
    // Marks all three received-game slots empty with -1.
    for (int i = 0; i < 3; i++){
      net_game_rx_net_id[i] = -1;
    }
    // Sends "done" before closing, so the server is told the client is leaving. Setting net to
    // null stops this from running twice on later calls. A race host keeps it to confirm the race.
    if (net != null && !accepting_accepted_challenge){ // destroy net
      net.send("done");
      net.closeSocket();
      net = null;
    }
  }

  void EnableStandings(){
    standings_ui.enabled = true;
  }

  void DisableStandings(){
    standings_ui.enabled = false;
  }

  void EnableMenuButtons(){
    menubutton_ui.enabled = true;
  }

  void DisableMenuButtons(){
    menubutton_ui.enabled = false;
  }

  void EnableSeasonOver(){
    seasonend_ui.enabled = true;
  }

  void DisableSeasonOver(){
    seasonend_ui.enabled = false;
  }

  /// <summary>
  /// EnableShop resets shop_view to 0 even when ChangeShopView has just run with another value. The
  /// camera is placed at an offset from the shop and aimed at a point 4.12 along x at floor height,
  /// with an 80 degree field of view.
  /// </summary>
  void EnableShop(){
    shop_view = 0;
    mainLight.enabled = false; PlayerLight.enabled = false;
    camera.transform.position = new Vector3(shop.transform.position.x+3.22f, shop.transform.position.y+1.59f, shop.transform.position.z+2.78f);
    camera.transform.LookAt(new Vector3(shop.transform.position.x+4.12f, shop.transform.position.y, shop.transform.position.z));
    cam.fieldOfView = 80f;
    shop.SetActive(true);
    shop_floor.SetActive(true);

    UpdateShopDragster();
    // A missing first percentage key, read as the -1 default, means this dragster has no saved
    // dyno run, and only last_dyno_pct[0] is set to -1. Otherwise 100 samples of each series are
    // loaded, keyed by dragster class and index.
    if (PlayerPrefs.GetFloat("last_dyno_pct["+menudrs.DragsterClass+"]["+menudrs.DragsterIndex+"][0]", -1.0f) == -1.0f) {
      last_dyno_pct[0] = -1.0f;
    }else{
      for (int i = 0; i < 100; i ++){
        last_dyno_rotation_z[i] = PlayerPrefs.GetFloat("last_dyno_rotation_z["+menudrs.DragsterClass+"]["+menudrs.DragsterIndex+"]["+i+"]", -1.0f);
        last_dyno_rotation_w[i] = PlayerPrefs.GetFloat("last_dyno_rotation_w["+menudrs.DragsterClass+"]["+menudrs.DragsterIndex+"]["+i+"]", -1.0f);
        last_dyno_pct[i] = PlayerPrefs.GetFloat("last_dyno_pct["+menudrs.DragsterClass+"]["+menudrs.DragsterIndex+"]["+i+"]", -1.0f);
      }
    }

    turn_on_shop_lights = true;
    shop_light_flicker_times[0] = 6;
    // Random.Range with integers excludes the upper bound, so this count is 5 to 9.
    shop_light_flicker_times[1] = UnityEngine.Random.Range(5, 10);
    shop_light_flicker_times[2] = 8;
    shop_light_flicker_wait[0] = 0.05f;
    shop_light_flicker_wait[1] = 0.08f;
    shop_light_flicker_wait[2] = 0.01f;
    EnableShopUI();
  }

  /// <summary>
  /// The 4 by 4 part grid is coloured bright green for bought parts and dark green for the rest.
  /// </summary>
  void EnableShopUI(){
    shop_ui.enabled = true;
    for (int i = 0; i < 4; i ++){
      p_type[i].enabled = true; p_img[i].enabled = false;
      for (int j = 0; j < 4; j++){
        PartButtons[i][j].enabled = true;
        if (menudrs.part_bought[i][j] == 1){
          PartButtons[i][j].color = new Color(0f, 1f, 0.292f);
        }else{
          PartButtons[i][j].color = new Color(0f, 0.34f, 0.1f);
        }
      }
    }
    if (menudrs.is_damage){
      damage_bg.enabled = true; damage_type.enabled = true; damage_cost.enabled = true; damage_text.enabled = true;
      damage_cost.text = "$"+menudrs.damage_repair_cost;
    }else{
      damage_bg.enabled = false; damage_type.enabled = false; damage_cost.enabled = false; damage_text.enabled = false;
    }

    shop_larrow.enabled = false; shop_rarrow.enabled = true;

    // A saved type of 2 shows "1 HOUR" and 4 shows "15 MIN". Any other value, including the -1
    // given when unset, shows the default label.
    if (PlayerPrefs.GetInt("auto_practice_type", -1) == 2){
      auto_practice_text.text = "1 HOUR";
      auto_practice_text_bg.text = "1 HOUR";
    }else if (PlayerPrefs.GetInt("auto_practice_type", -1) == 4){
      auto_practice_text.text = "15 MIN";
      auto_practice_text_bg.text = "15 MIN";
    }else{
      auto_practice_text.text = "AUTO PRACTICE";
      auto_practice_text_bg.text = "AUTO PRACTICE";
    }

  }

  void DisableShopUI(){
    shop_ui.enabled = false;
  }

  /// <summary>
  /// Hides all four part rows, their grid buttons and the damage panel.
  /// </summary>
  void DisableShopButtons(){
    for (int i = 0; i < 4; i ++){
      p_bg[i].enabled = false;
      p_type[i].enabled = false;
      p_img[i].enabled = false;
      p_name[i].enabled = false;
      p_cost[i].enabled = false;
      for (int j = 0; j < 4; j++){
        PartButtons[i][j].enabled = false;
      }
    }
    damage_bg.enabled = false; damage_type.enabled = false; damage_cost.enabled = false; damage_text.enabled = false;
  }

  /// <summary>
  /// Part rows are rebuilt only in view 0, where the selection widgets and images are also hidden.
  /// The damage panel is shown when damaged but is not hidden here when it is not.
  /// </summary>
  void EnableShopButtons(){
    if (shop_view == 0){
      DisableShopEngines(); DisableShopTires();
      for (int i = 0; i < 4; i ++){
        p_img[i].enabled = false;
        part_selected_bg[i].enabled = false;
        part_selected_name[i].enabled = false;
        part_selected_cost[i].enabled = false;
        p_bg[i].enabled = true;
        p_type[i].enabled = true;
        p_name[i].enabled = true;
        p_cost[i].enabled = true;
        for (int j = 0; j < 4; j++){
          PartButtons[i][j].enabled = true;
          if (menudrs.part_bought[i][j] == 1){
            PartButtons[i][j].color = new Color(0f, 1f, 0.292f);
          }else{
            PartButtons[i][j].color = new Color(0f, 0.34f, 0.1f);
          }
        }
      }
    }
    if (menudrs.is_damage){
      damage_bg.enabled = true; damage_type.enabled = true; damage_cost.enabled = true; damage_text.enabled = true;
      damage_cost.text = "$"+menudrs.damage_repair_cost;
    }
  }

  /// <summary>
  /// dyno_ran set here is what lets DestroyGraph later remove the graph objects.
  /// </summary>
  void EnableDynoUI(){
    DisableShopTires(); DisableShopEngines();
    showing_dyno = true;
    start_dyno = true;
    dyno_ran = true;
    DisableShopButtons();
    SetMenuButtons(string.Empty, string.Empty, "OK");
  }

  /// <summary>
  /// Row 0 is repurposed as the dyno banner at $500. Rows 1 and 2 get grey and red banners, and row
  /// 3 becomes the nitrous refill only if NOS was bought.
  /// </summary>
  void DisableDynoUI(){
    showing_dyno = false;
    DestroyGraph();
    EnableShopButtons();
    p_bg[0].enabled = false;
    p_type[0].enabled = false;
    p_img[0].enabled = false;
    p_name[0].enabled = false;
    p_cost[0].enabled = false;
    p_bg[0].enabled = true;
    p_type[0].enabled = true;
    p_name[0].enabled = true;
    p_cost[0].enabled = true;
    p_type[0].texture = Resources.Load("Texture/Parts/shop_banner_dyno") as Texture;
    p_name[0].text = "DYNO";
    p_cost[0].text = "$500";
    p_bg[1].enabled = true; p_bg[1].texture = Resources.Load("Texture/Parts/shop_banner_grey") as Texture;
    p_type[1].enabled = true;
    p_name[1].enabled = true;
    p_cost[1].enabled = true;
    p_bg[2].enabled = true; p_bg[2].texture = Resources.Load("Texture/Parts/shop_banner_red") as Texture;
    p_type[2].enabled = true;
    p_name[2].enabled = true;
    p_cost[2].enabled = true;
    if (menudrs.part_bought[PLib.GP_NOS[0]][PLib.GP_NOS[1]] == 1){
      p_bg[3].enabled = true; p_bg[3].texture = Resources.Load("Texture/Parts/shop_banner_purple") as Texture;
      p_type[3].enabled = true;
      p_name[3].enabled = true;
      p_cost[3].enabled = true;
      p_type[3].texture = Resources.Load("Texture/Parts/shop_banner_nos") as Texture;
      // Nitrous below 1.0 can be refilled for $100; at 1.0 or more the row reads FULL with no
      // price.
      if (menudrs.nitrous_amount < 1.0f){
        p_name[3].text = "FILL";
        p_cost[3].text = "$100";
      }else{
        p_name[3].text = "FULL";
        p_cost[3].text = string.Empty;
      }
    }
    SetMenuButtons("MAIN", string.Empty, "SEASON");
  }

  /// <summary>
  /// Besides hiding the shop, this clears the dyno graph and the tire and engine panels, and hides
  /// the shop dragster.
  /// </summary>
  void DisableShop(){
    mainLight.enabled = true; PlayerLight.enabled = true;
    shop.SetActive(false);
    shop_floor.SetActive(false);
    for (int i = 0; i < 3; i++){
      shop_light[i].enabled = false;
    }
    menudrs.Hide();
    DisableShopUI();
    DestroyGraph();
    DisableShopTires(); DisableShopEngines();
  }

  /// <summary>
  /// run_dyno is cleared on every call, but the graph objects are destroyed only after a dyno run.
  /// dyno_ran is then reset, so a second call destroys nothing.
  /// </summary>
  void DestroyGraph(){
    run_dyno = false;
    if (dyno_ran){
      DestroyImmediate(graph_go);
      DestroyImmediate(graph_vert_go);
      DestroyImmediate(graph_hor_go);
      for (int i = 0; i < 10; i++){ DestroyImmediate(graph_grid_go[i]); }
      // Any exception while destroying the previous run's bars is swallowed, so the current bars,
      // the labels and the axis text are still destroyed.
      try{
        for (int i = 0; i < 100; i++){
          DestroyImmediate(last_graph_bar_go[i]);
        }
      }catch{ }
      for (int i = 0; i < 100; i++){
        DestroyImmediate(graph_bar_go[i]);
      }
      for (int i = 0; i < 17; i++){
        DestroyImmediate(graph_text_go[i]);
      }
      DestroyImmediate(graph_hp_go);
      DestroyImmediate(graph_rpm_go);
    }
    dyno_ran = false;
  }

  void EnableBG(){
    bg_ui.enabled = true;
  }

  void DisableBG(){
    bg_ui.enabled = false;
  }
}
