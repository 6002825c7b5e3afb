/*
 * Takes the drag-race game from launch to its main menu and links it to Facebook and a ranking
 * server. Start reads saved progress and settings from PlayerPrefs, finds the UI canvases by name,
 * builds the shop, bracket, pit and showroom, loads textures, audio and both dragsters, and
 * switches to the main state last. If a Facebook id was saved earlier, sign-in starts; when the
 * player's profile arrives, HandleResult stores the name and calls DoRank, which posts win/loss
 * figures and parses the leaderboard reply. The ten leaderboard rows are then filled one at a
 * time, each row waiting until both its name reply and its picture reply have come back.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using Facebook.Unity;


public partial class DragRaceGame : MonoBehaviour, IStoreListener
{

    /// <summary>
    /// Leaderboard rows indexed 0–9 in rank order. DoRank writes the id, level and percentage here,
    /// and HandleRankResult reads them when that row's name reply arrives.
    /// </summary>
    static string[] main_standings_fb_link = new string[]{ string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
    static string[] main_standings_fbid = new string[]{ string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
    static int[] main_standings_level = new int[10];
    static string[] main_standings_pct = new string[]{ string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };

    static Dictionary<string, string> _Profile = null;

    static float tutorial_gas_pedal_y_start = 0.0f;

    static int PIECES = 62;
    static int TRACK_PIECE_LAST_START = -15;
    static float TRACK_PIECE_LENGTH = 5.0f;
    static int TRACK_START_Z = -20;
    static float CAMERA_START_RADIUS = 50.0f;
    static float CAMERA_START_ANGLE = -30.0f;
    static float CAMERA_START_Y = 8.0f;
    static int QUARTER_MILE = 264;
    static int START_LINE = 20;
    static float FOUL_RADIUS = 0.07f;

    private void LoadTexture() {

        // Resources.Load returns null for a missing asset, so a missing file leaves its slot null
        // rather than keeping an older texture.
        asphalt_overlay_t = null;
        asphalt_overlay_t = (Texture2D)Resources.Load("Texture/asphalt_overlay");

        // venue_t and venue_t_normal need at least as many slots as venue_texture_string. Each
        // venue name gives a diffuse texture and a matching "_normalmap" texture.
        for(int i=0; i<venue_texture_string.Length; i++) {
            venue_t[i] = null;
            venue_t[i] = (Texture2D)Resources.Load("Texture/" + venue_texture_string[i]);

            venue_t_normal[i] = (Texture2D)Resources.Load("Texture/" + venue_texture_string[i] + "_normalmap");
        }

        // Each asphalt name gives three textures: the plain one, a "_combined" one and a
        // "_combined_normalmap" one. All three arrays need as many slots as
        // asphalt_texture_string.
        for(int i=0; i<asphalt_texture_string.Length; i++) {
            track_t[i] = null;
            track_t_normal[i] = null;
            asphalt_t[i] = null;
            asphalt_t[i] = (Texture2D)Resources.Load("Texture/" + asphalt_texture_string[i]);
            track_t[i] = (Texture2D)Resources.Load("Texture/" + asphalt_texture_string[i] + "_combined");
            track_t_normal[i] = (Texture2D)Resources.Load("Texture/" + asphalt_texture_string[i] + "_combined_normalmap"); ;
        }

        finish_t = null;
        finish_t = (Texture2D)Resources.Load("Texture/finish_line");
        tree_t = null;
        tree_t = (Texture2D)Resources.Load("Texture/tree");
    }

    /// <summary>
    /// Blends b over a in place, pixel by pixel, using b's alpha as the weight. Alpha 0 keeps a's
    /// pixel, alpha 1 takes b's pixel, and 0.5 gives the midpoint. b is sampled at the same
    /// coordinates as a. The returned texture is a itself, and it must be readable for GetPixel and
    /// SetPixel to work.
    /// </summary>
    public Texture2D CombineTextures(Texture2D a, Texture2D b) {
        int x1 = 0;
        int y1 = a.height-a.height;
        for(int i=x1; i<a.width; i++) {
            for(int j=y1; j<a.height; j++) {
                Color x = a.GetPixel(i, j);
                Color y = b.GetPixel((i - x1), (j - y1));
                Color z = Color.Lerp(x, y, y.a/1.0f);
                a.SetPixel(i, j, z);
            }
        }
        // Apply uploads the edited pixels. Without it the SetPixel changes would not appear when
        // the texture is rendered.
        a.Apply();

        return a;
    }

    private void LoadAudio()
    {
        // Uses the AudioSource on this GameObject. Each clip below is loaded by path and stays
        // null if the file is missing.
        audio = GetComponent<AudioSource>();

        money_ad = Resources.Load("Audio/countlife") as AudioClip;
        money_rm = Resources.Load("Audio/removelife") as AudioClip;

        light_buzz = Resources.Load("Audio/light_buzz") as AudioClip;

        click = Resources.Load("Audio/click") as AudioClip;

        partbought = Resources.Load("Audio/partbuy") as AudioClip;

        wrench = Resources.Load("Audio/wrench") as AudioClip;

        nitro_fill = Resources.Load("Audio/nitro_fill") as AudioClip;

        levelup = Resources.Load("Audio/levelup") as AudioClip;

        blip = Resources.Load("Audio/blip") as AudioClip;
    }

    private void Awake()
    {

    }

    /// <summary>
    /// Starts the Facebook chain. The first call initialises the SDK and continues in InitCallback.
    /// Later calls only record an app activation.
    /// </summary>
    private void ActivateFacebook() {

        if(!FB.IsInitialized) {
            FB.Init(InitCallback, OnHideUnity);
        }else {
            FB.ActivateApp();
        }

    }

    /// <summary>
    /// A player who is already logged in goes straight to the profile and picture requests. Anyone
    /// else gets a login request for read permissions, which continues in AuthCallback.
    /// </summary>
    private void InitCallback() {
        Debug.Log("facebook is initialized");        

        FB.ActivateApp();

        if(!FB.IsLoggedIn) {
            FB.LogInWithReadPermissions(new List<string>(){ "public_profile", "email", "user_friends" }, AuthCallback);
        }else {

            FB.API("/me/picture", Facebook.Unity.HttpMethod.GET, this.ProfilePhotoCallback);
            FB.API("/me", Facebook.Unity.HttpMethod.GET, this.HandleResult);
        }

    }

    /// <summary>
    /// FB.IsLoggedIn decides the outcome here, not the result object. A cancelled or failed login
    /// only logs a message and sends no profile requests.
    /// </summary>
    private void AuthCallback(IResult result) {

        if(FB.IsLoggedIn) {
            var aToken = Facebook.Unity.AccessToken.CurrentAccessToken;
            Debug.Log(aToken.UserId);
            foreach(string perm in aToken.Permissions) {
                Debug.Log(perm);
            }

            FB.API("/me/picture", Facebook.Unity.HttpMethod.GET, this.ProfilePhotoCallback);
            FB.API("/me", Facebook.Unity.HttpMethod.GET, this.HandleResult);
        }else {
            Debug.Log("User cancelled login");
        }

    }

    /// <summary>
    /// Facebook calls this when its overlay covers or uncovers the game. Setting timeScale to 0
    /// freezes time-based gameplay until the game is shown again.
    /// </summary>
    private void OnHideUnity(bool isGameShown) {

        if(!isGameShown) {
            Time.timeScale = 0;
        }else {
            Time.timeScale = 1;
        }

    }

    /// <summary>
    /// The driver image is replaced only by an error-free reply that has a texture. Otherwise the
    /// current image stays.
    /// </summary>
    private void ProfilePhotoCallback(IGraphResult result) {

        if(string.IsNullOrEmpty(result.Error) && result.Texture != null) {
            fb_img_set = true;
            driver_img.enabled = true;
            driver_img.texture = result.Texture;
        } 

    }

    /// <summary>
    /// Both replies fill the online-challenge panel chosen by net_game_img_panel_to_set. They can
    /// arrive in either order, and each callback reads the index when it runs. If the index changes
    /// in between, a reply lands on a different panel.
    /// </summary>
    private void SetNetChallengeFBStuff(string fb_id) {

        FB.API("/" + fb_id, Facebook.Unity.HttpMethod.GET, this.HandleNetGameResult);

        FB.API("/" + fb_id + "/picture", Facebook.Unity.HttpMethod.GET, this.NetProfilePhotoCallback);

    }

    /// <summary>
    /// Besides showing the opponent's picture, this keeps the texture in opD_texture. It sets
    /// ok_to_change_net_game_img_panel_to_set only when a picture actually arrives.
    /// </summary>
    private void NetProfilePhotoCallback(IGraphResult result) {

        if(string.IsNullOrEmpty(result.Error) && result.Texture != null) {
            net_game_img[net_game_img_panel_to_set].texture = result.Texture;
            opD_texture = result.Texture;
            net_game_img[net_game_img_panel_to_set].enabled = true;
            ok_to_change_net_game_img_panel_to_set = true;
        }

    }

    /// <summary>
    /// Writes the opponent's full name to the panel and its shadow text, and stores a short form in
    /// opD_name. No try surrounds the dictionary lookup, so a reply without a "name" key throws out
    /// of this callback.
    /// </summary>
    protected void HandleNetGameResult(IResult result) {
        
        if(!String.IsNullOrEmpty(result.RawResult)) {
           
            var dict = Facebook.MiniJSON.Json.Deserialize(result.RawResult) as Dictionary<string, object>;
            
            net_game_name[net_game_img_panel_to_set].text = dict["name"].ToString();
            net_game_name_bg[net_game_img_panel_to_set].text = dict["name"].ToString();

            // Short-name rule: take the first space-separated word, cut it to nine characters,
            // then upper-case and trim it. For example, "jonathan example" gives "JONATHAN", and a
            // single twelve-letter word keeps its first nine letters. A name that starts with a
            // space gives an empty first word.
            string f_name = dict["name"].ToString();
            string simplified_name = string.Empty;
            if(f_name.Contains(" ")) {
                string[] split_space = new string[]{ " " };
                string[] split_f_name = f_name.Split(split_space, StringSplitOptions.None);

                simplified_name = split_f_name[0];
            }else {
                simplified_name = f_name;
            }
            string _one_name = string.Empty;
            if(simplified_name.Length > 9) {
                _one_name = simplified_name.Substring(0, 9);
            } else {
                _one_name = simplified_name;
            }

            opD_name = _one_name.ToUpper().Trim();
        }

    }

    /// <summary>
    /// Handles the "/me" reply. It saves the id and short name so that later launches take the
    /// signed-in branch in Start. It then writes the name into the player's slot and requests the
    /// rank now that the id is known.
    /// </summary>
    protected void HandleResult(IResult result) {

        if(!String.IsNullOrEmpty(result.RawResult)) {
           
            var dict = Facebook.MiniJSON.Json.Deserialize(result.RawResult) as Dictionary<string, object>;

            my_fb_id = dict["id"].ToString();
                
            string f_name = dict["name"].ToString();
            string simplified_name = string.Empty;
            if(f_name.Contains(" ")) {
                string[] split_space = new string[]{ " " };
                string[] split_f_name = f_name.Split(split_space, StringSplitOptions.None);

                simplified_name = split_f_name[0];
            }else {
                simplified_name = f_name;
            }
            string _one_name = string.Empty;
            if(simplified_name.Length > 9) {
                _one_name = simplified_name.Substring(0, 9);
            } else {
                _one_name = simplified_name;
            }

            my_fb_name = _one_name.ToUpper().Trim();

            // These saved keys are what Start checks on the next launch; "my_fb_id" holding "null"
            // means signed out.
            PlayerPrefs.SetString("my_fb_id", my_fb_id);
            PlayerPrefs.SetString("my_fb_name", my_fb_name);

            // myIndex must already hold the player's slot. Start sets it before calling
            // ActivateFacebook.
            players[myIndex] = my_fb_name;

            DoRank();
        }

    }

    /// <summary>
    /// The fb_id is used only to address the requests. The callbacks write to rows
    /// standings_next_name and standings_next_pic, so those counters must point at the row whose id
    /// this is.
    /// </summary>
    private void SetRankFBStuff(string fb_id) {

        FB.API("/" + fb_id, Facebook.Unity.HttpMethod.GET, this.HandleRankResult);

        FB.API("/" + fb_id + "/picture", Facebook.Unity.HttpMethod.GET, this.RankProfilePhotoCallback);
    }

    /// <summary>
    /// Fills the row at standings_next_name. A parse failure still fills the row, with "UNKNOWN" as
    /// the name. An empty reply leaves the row unchanged. In every case the counter advances, so
    /// the chain of rows keeps moving.
    /// </summary>
    protected void HandleRankResult(IResult result) {
        
        if(!String.IsNullOrEmpty(result.RawResult)) {

            try{
           
                var dict = Facebook.MiniJSON.Json.Deserialize(result.RawResult) as Dictionary<string, object>;
                
                string f_name = dict["name"].ToString();
                string simplified_name = string.Empty;
                if(f_name.Contains(" ")) {
                    string[] split_space = new string[]{ " " };
                    string[] split_f_name = f_name.Split(split_space, StringSplitOptions.None);
                    
                    simplified_name = split_f_name[0];
                }else {
                    simplified_name = f_name;
                }
                string _one_name = string.Empty;
                if(simplified_name.Length > 9) {
                    _one_name = simplified_name.Substring(0, 9);
                } else {
                    _one_name = simplified_name;
                }
                
                // The profile link comes from the id DoRank stored for this row, not from the
                // reply.
                main_standings_fb_link[standings_next_name] = "http://www.facebook.com/" + main_standings_fbid[standings_next_name];
                standings_name[standings_next_name].text = _one_name.ToUpper().Trim();
                // level_name is indexed by the level number the server sent for this row.
                standings_level[standings_next_name].text = level_name[main_standings_level[standings_next_name]];
                standings_pct[standings_next_name].text = main_standings_pct[standings_next_name];

            }catch{


                main_standings_fb_link[standings_next_name] = "http://www.facebook.com/" + main_standings_fbid[standings_next_name];
                standings_name[standings_next_name].text = "UNKNOWN";
                standings_level[standings_next_name].text = level_name[main_standings_level[standings_next_name]];
                standings_pct[standings_next_name].text = main_standings_pct[standings_next_name];
            }

            standings_next_name++;

            // The next row is flagged only when the picture counter has caught up with the name
            // counter, so whichever reply for the row comes second sets go_get_next_standing.
            // Nothing is flagged after row 9.
            if(standings_next_name<10 && standings_next_pic==standings_next_name) {
                go_get_next_standing = true;
            }

        }else {
            standings_next_name++;

            if(standings_next_name<10 && standings_next_pic==standings_next_name) {
                go_get_next_standing = true;
            }
        }        

    }

    /// <summary>
    /// standings_next_pic advances whether or not a picture came back, so a missing picture never
    /// stalls the chain. A failed assignment to standings_img is swallowed.
    /// </summary>
    private void RankProfilePhotoCallback(IGraphResult result) {

        if(string.IsNullOrEmpty(result.Error) && result.Texture != null) {
            // Writes to the row at standings_next_pic, which is tracked separately from the name
            // row.
            try {
                standings_img[standings_next_pic].texture = result.Texture;
            }catch{
                
            }

            standings_next_pic++;

            if(standings_next_pic<10 && standings_next_pic==standings_next_name) {
                go_get_next_standing = true;
            }
        }else {
            standings_next_pic++;

            if(standings_next_pic<10 && standings_next_pic==standings_next_name) {
                go_get_next_standing = true;
            }
        }
        
    }

    /// <summary>
    /// Later steps read values set by earlier ones. For example, sponsor_level is read before the
    /// sponsor icons are set, and MyClass and MyDragsterIndex are restored before the dragsters
    /// load. ChangeState runs only after every reference is assigned.
    /// </summary>
    void Start()
	{

        // FLURRY analytics:

        // Set the flurry agent key
        // Do this as early in your app's startup as possible.
        try {
            // The whole analytics setup sits in an empty catch, so a failure here never stops
            // startup.
            Analytics.FlurryAndroid.SetLogEnabled(true);
            Analytics.FlurryIOS.SetDebugLogEnabled(true);

            Analytics.Flurry.Instance.StartSession("FLURRY_ANDROID_API_KEY", "FLURRY_IOS_API_KEY");
            Analytics.Flurry.Instance.LogUserID("Github User");

            Analytics.Flurry.Instance.LogEvent("event",  new Dictionary<string, string>{
                { "platform", "20160102" }
            });

        }catch{}

        // The saved quality defaults to 1 and indexes quality_level_string, so it must stay within
        // that array's bounds.
        quality = PlayerPrefs.GetInt("quality", 1);
        QualitySettings.SetQualityLevel(quality, true);
        quality_level.text = quality_level_string[quality];

        bumped = Resources.Load("Materials/bumped") as Material;
        transparent = Resources.Load("Materials/trans") as Material;
        
        // Purchasing is set up only while no store controller exists yet.
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing(); 
        }

        game_ref = this;
        // A sponsor_level of -1 means no sponsor. With -1 the loop below disables every sponsor
        // image, while level 2 enables images 0, 1 and 2.
        sponsor_level = PlayerPrefs.GetInt("sponsor_level", -1);

        sponsor_plate_go = GameObject.Find("sponsor_plate");
        sponsor_tease_go = GameObject.Find("sponsor_tease");

        sponsor_plate_go.SetActive(false);
        sponsor_tease_go.SetActive(false);

        if (PlayerPrefs.GetInt("show_sponsors_are_interested", -1) == 1)
        {
            show_sponsors_are_interested = true;
            sponsor_tease_go.SetActive(true);
        }
        // This branch indexes the sponsor arrays with sponsor_level, so it expects a level of 0 or
        // more to have been saved with the flag.
        if (PlayerPrefs.GetInt("show_sponsor_achieved", -1) == 1)        
        {
            show_sponsor_achieved = true;
            sponsor_plate_go.SetActive(true);

            sponsor_icon.texture = Resources.Load("Texture/sponsors/" + sponsor_icon_string[sponsor_level]) as Texture;

            sponsor_name.text = sponsor_names[sponsor_level];

            sponsor_bonus.text = "$" + sponsor_sign_bonus[sponsor_level];

            PlayerPrefs.SetInt("sponsor_level", sponsor_level);
            PlayerPrefs.SetInt("show_sponsor_achieved", 1);
        }

        // A saved value of 1 means the tutorial is finished. Its elements are moved far off screen
        // to (10000, 10000) instead of being disabled.
        if (PlayerPrefs.GetInt("tutorial_show", 0) == 1)
        {
            tutorial_show = false;

            this.tutorial_stop.transform.position = new Vector3(10000, 10000, 0);
            this.tutorial_gas.transform.position = new Vector3(10000, 10000, 0);
            this.tutorial_clutch.transform.position = new Vector3(10000, 10000, 0);

            this.tutorial_gas_pedal.transform.position = new Vector3(10000, 10000, 0);
            this.tutorial_clutch_pedal.transform.position = new Vector3(10000, 10000, 0);

        }else {
            tutorial_show = true;

            // The position is in screen pixels, so the stop prompt appears at the centre of the
            // display.
            tutorial_stop.transform.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0.0f);
        }

        for(int i=0; i<sponsor.Length; i++)
        {
            if (sponsor_level >= i)
            {
                sponsor[i].enabled = true;
            }
            else
            {
                sponsor[i].enabled = false;
            }
        }

        season_number = PlayerPrefs.GetInt("season_number", 1);
        points = PlayerPrefs.GetInt("points", 0);
        level = PlayerPrefs.GetInt("level", 0);
        level_point_count = PlayerPrefs.GetInt("level_point_count", 0);

        if (PlayerPrefs.GetInt("tree_type", 0) == 0) {
            pro_tree = false;
        }else {
            pro_tree = true;
        }

        won = PlayerPrefs.GetInt("won", 0);
        lost = PlayerPrefs.GetInt("lost", 0);
        // Win ratio, for example 3 won and 1 lost gives 0.75. With no races it is 0, which avoids
        // dividing by zero.
        if(won+lost>0) {
            pct = (float)won / ((float)won+(float)lost);
        }else{
            pct = 0;
        }

        main_points_bg.text = "PTS: " + points;
        main_points.text = "PTS: " + points;

        PartButtons[0] = PartBlockSet0;
        PartButtons[1] = PartBlockSet1;
        PartButtons[2] = PartBlockSet2;
        PartButtons[3] = PartBlockSet3;

        // This uses the Light component on this GameObject, and is null if there is none.
        // DirectionalLight below reads the same component.
        mainLight = GetComponent("Light") as Light;

        if (PlayerPrefs.GetInt("cam_lock", -1) == 1) {
            cam_lock = true;
            cam_type = PlayerPrefs.GetInt("cam_type", 0);
            cam_lock_img.texture = Resources.Load("Texture/cam_lock_on") as Texture;
        }else {
            cam_lock = false;
            cam_lock_img.texture = Resources.Load("Texture/cam_lock_off") as Texture;
        }

        zoom_img_rt = zoom_img.GetComponent<RectTransform>();

        // A separate point light is created at runtime with shadows off and a fixed position,
        // range and intensity.
        PlayerObject = new GameObject("point_light");
        PlayerLight = PlayerObject.AddComponent<Light>();
        PlayerObject.transform.position = new Vector3(0.5f, 5.6f, 12.7f);
        PlayerLight.shadows = LightShadows.None;
        PlayerLight.range = 30.0f;
        PlayerLight.intensity = 3.3f;

        // Each canvas is found by its exact GameObject name. GameObject.Find skips inactive
        // objects and returns null for missing ones, and the GetComponent call after it then
        // throws.
        play_ui_go = GameObject.Find("play_ui");
        play_ui = play_ui_go.GetComponent<Canvas>();

        bg_ui_go = GameObject.Find("bg_ui");
        bg_ui = bg_ui_go.GetComponent<Canvas>();

        season_ui_go = GameObject.Find("season_ui");
        season_ui = season_ui_go.GetComponent<Canvas>();

        bracket_canvas_go = GameObject.Find("bracket_ui");
		bracket_canvas = bracket_canvas_go.GetComponent<Canvas> ();

        standings_ui_go = GameObject.Find("standings_ui");
        standings_ui = standings_ui_go.GetComponent<Canvas>();

        seasonend_ui_go = GameObject.Find ("seasonend_ui");
		seasonend_ui = seasonend_ui_go.GetComponent<Canvas> ();

        menubutton_ui_go = GameObject.Find ("menubutton_ui");
		menubutton_ui = menubutton_ui_go.GetComponent<Canvas> ();
	
        payout_ui_go = GameObject.Find("payout_ui");
        payout_ui = payout_ui_go.GetComponent<Canvas>();

        shop_ui_go = GameObject.Find ("shop_ui");
		shop_ui = shop_ui_go.GetComponent<Canvas> ();

        pit_ui_go = GameObject.Find("pit_ui");
        pit_ui = pit_ui_go.GetComponent<Canvas>();

		showroom_ui_go = GameObject.Find ("showroom_ui");
		showroom_ui = showroom_ui_go.GetComponent<Canvas> ();
        showroom_ui.enabled = false;

        settings_ui_go = GameObject.Find("settings_ui");
        settings_ui = settings_ui_go.GetComponent<Canvas>();

        // Runs after settings_ui is assigned, because it acts on the settings canvas.
        DisableSettings();

        main_ui_go = GameObject.Find("main_ui");
        main_ui = main_ui_go.GetComponent<Canvas>();

        net_ui_go = GameObject.Find("net_ui");
        net_ui = net_ui_go.GetComponent<Canvas>();

        // Four challenge panels are looked up, but the loop hides only the first three;
        // "game_custom" stays active.
        net_game_panel_go[0] = GameObject.Find("game_one");
        net_game_panel_go[1] = GameObject.Find("game_two");
        net_game_panel_go[2] = GameObject.Find("game_three");
        net_game_panel_go[3] = GameObject.Find("game_custom");

        //disable the net menu
        for(int i=0; i<3; i++) {
            net_game_panel_go[i].SetActive(false);
        }

        // On the first launch, the default dragster and its first motor are marked as bought. The
        // keys use the current MyClass and MyDragsterIndex values. Later launches restore the
        // saved selection instead.
        if (PlayerPrefs.GetInt("first_open", 0) == 0) {
            PlayerPrefs.SetInt("first_open", 1);
            PlayerPrefs.SetInt("dr_bought[0][0]", 1);
            PlayerPrefs.SetInt("motor_bought[" + MyClass + "][" + MyDragsterIndex + "][0]", 1);
            PlayerPrefs.SetInt("motor_type[" + MyClass + "][" + MyDragsterIndex + "]", 0);
        }else{
            MyClass = PlayerPrefs.GetInt("my_dC", 0);
            MyDragsterIndex = PlayerPrefs.GetInt("my_dI", 0);
        }
        
        standings_heading_rt = standings_heading.GetComponent<RectTransform>();

        LoadMenuDragster(MyClass, MyDragsterIndex);

        CreateShop();
		CreateBracket();
        CreatePit();
        CreateShowRoom();

		SetMenuButtons("MAIN", "GARAGE", "PRACTICE");

        createCamera();

		// With the constants above this is 264 + 20 - 1 = 283.
		camera_stop_doppler_go = QUARTER_MILE + START_LINE - 1;

        DirectionalLight = GetComponent("Light") as Light;

        SetTimeOfDay();

        GUIResultOff();

		LoadTexture();

        LoadDragster(MyClass, MyDragsterIndex, playerIndex, true);
        LoadDragster(op_dC, op_dI, opponentIndex2, false);

        for(int i=0; i<9; i++)
        {
            // Nine race slots. Missing entries load as -1.
            my_race_record[i] = PlayerPrefs.GetInt("my_race_record[" + i + "]", -1);
        }

        next_race = PlayerPrefs.GetInt("next_race", 0);

        // next_race must stay between 0 and 8. A larger saved value wraps to 0 and is saved back.
        if (next_race > 8)
        {
            next_race = 0;
            PlayerPrefs.SetInt("next_race", 0);
        }

        SetMoney();

        showroom_no_ads.enabled = false;
        showroom_no_ads_text.enabled = false;

        // Only the saved value 12 counts as ads removed; it hides the no-ads button and brightens
        // the four-hour auto-practice option.
        if (PlayerPrefs.GetInt("ads", -1) == 12)
        {
            ads_stopped = true;
            no_ads.enabled = false;
            no_ads_text.enabled = false;

            auto_practice_four_hour.color = Color.white;
        }else {
            ads_stopped = false;

            auto_practice_four_hour.color = Color.grey;
        }

        ads_stopped = true;

        auto_practice_bg_rt = auto_practice_bg.GetComponent<RectTransform>();
        auto_practice_selector_rt = auto_practice_selector.GetComponent<RectTransform>();

        // The auto-practice panel is hidden by moving it far off screen.
        auto_practice_bg_rt.anchoredPosition = new Vector2(-3000.0f, -3000.0f);

        LoadAudio();

        for(int i=0; i<main_plate_rt.Length; i++) {
            main_plate_rt[i] = main_plate[i].GetComponent<RectTransform>();
        }

        if (PlayerPrefs.GetInt("steer_touched_off", 0) == 1)
        {
            steer_touched_off = true;
        }

        tire_temp_cool_rt = tire_temp_cool.GetComponent<RectTransform>();
        tire_temp_warm_rt = tire_temp_warm.GetComponent<RectTransform>();
        tire_temp_hot_rt = tire_temp_hot.GetComponent<RectTransform>();

        tire_life_rt = tire_life.GetComponent<RectTransform>();


        race_over_rt = race_over_bg.GetComponent<RectTransform>();

        damage_indicator.enabled = false;

        /*
         * facebook
         */

        my_fb_id = PlayerPrefs.GetString("my_fb_id", "null");
        // The text "null" marks a player who has never signed in to Facebook, so every other value
        // counts as a saved id.
        my_fb_name = PlayerPrefs.GetString("my_fb_name", "PLAYER 1");

        // Signed-out branch. A stock racer slot from 0 to 7 is chosen at random once and saved, so
        // the player keeps the same slot and portrait on later launches.
        if (my_fb_id.Equals("null")) {

            driver_level_bg.text = "LEADERS";
            driver_level.text = "LEADERS";
            driver_rank_bg.text = string.Empty;
            driver_rank.text = string.Empty;

            stock_racer = PlayerPrefs.GetInt("stock_racer", -1);
            if(stock_racer==-1) {
                stock_racer = UnityEngine.Random.Range(0, 8);
            }

            myIndex = stock_racer;
            
            players[myIndex] = "PLAYER 1";
            
            PlayerPrefs.SetInt("stock_racer", stock_racer);
        
            driver_img.texture = Resources.Load("Texture/Players/" + player_img_string[stock_racer]) as Texture;
        }
        else{
            myIndex = stock_racer = PlayerPrefs.GetInt("stock_racer", myIndex); // the slot given before signing in
            players[myIndex] = my_fb_name;

            // Any exception from the Facebook setup is swallowed, so startup carries on with the
            // saved name.
            try {

                ActivateFacebook();

            }catch{

            }
        }

        /*
         * load tires amount
         */

        for (int i = 0; i < 3; i++)
        {
            // Three tire counts, defaulting to 0 when nothing is saved.
            tire_amount[i] = PlayerPrefs.GetInt("tire_amount[" + i + "]", 0);
        }

        if(PlayerPrefs.GetInt("steer", -1)==1) {
            main_setting_text[0].text = "ON";
            main_setting_text_bg[0].text = "ON";
        }else{
            main_setting_text[0].text = "OFF";
            main_setting_text_bg[0].text = "OFF";
        }

        // Automatic transmission is the default when the setting has never been saved.
        if (PlayerPrefs.GetInt("automatic", 1)==1)
        {
            main_setting_text[1].text = "AUT";
            main_setting_text_bg[1].text = "AUT";
        }
        else
        {
            main_setting_text[1].text = "MAN";
            main_setting_text_bg[1].text = "MAN";
        }

        if (pro_tree)
        {
            main_setting_text[2].text = "PRO";
            main_setting_text_bg[2].text = "PRO";
        }
        else
        {
            main_setting_text[2].text = "STD";
            main_setting_text_bg[2].text = "STD";
        }

        // The saved skill level indexes skill_level_string, so it must stay within that array's
        // bounds.
        competition_level = PlayerPrefs.GetInt("competition", 0);
        competition_text.text = "SKILL: " + skill_level_string[PlayerPrefs.GetInt("competition", 0)];
        competition_text_bg.text = "SKILL: " + skill_level_string[PlayerPrefs.GetInt("competition", 0)];

        /*
         * season tournament trophy images
         */


        for (int i = 0; i < 9; i++)
        {
            season_tournament_trophy_y_final[i] = season_tournament_trophy_img[i].transform.position.y;
            // Each trophy starts half a screen above its final height. Its speed is a random 8 to
            // 11 downward, because the integer Random.Range excludes the upper bound.
            season_tournament_trophy_y_start[i] = season_tournament_trophy_y_final[i] + Screen.height*0.5f;

            season_tournament_trophy_y_vel[i] = -UnityEngine.Random.Range(8, 12);

            season_tournament_trophy_img[i].transform.position = new Vector3(season_tournament_trophy_img[i].transform.position.x, season_tournament_trophy_y_start[i], 0);
        }

        // Entering the main state is the last step, after all UI and dragster references exist.
        ChangeState(0, GAME_MAIN);
	}

    /// <summary>
    /// Posts pct, fbid, level, write, won and lost as form data and waits for the reply. The reply
    /// is split by split_string: part 0 holds the leaderboard and part 1 the player's rank.
    /// Leaderboard entries are separated by "!", and each one has the form fbid#level#pct. For
    /// example, "abc#3#0.5" gives id abc, level 3 and "50.0%". Any failure skips the whole parse,
    /// prints "failed" and leaves got_rank unchanged. The level text is refreshed either way.
    /// </summary>
    void DoRank() {
        System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create("http://rank-server.example:7880/drt/svlt/GetRank");
        
        // InvariantCulture keeps "." as the decimal separator on any device locale, matching how
        // the reply's percentages are parsed below.
        string str = "pct=" + pct.ToString(System.Globalization.CultureInfo.InvariantCulture);
        str = str + "&fbid=" + my_fb_id;
        str = str + "&level=" + level;
        str = str + "&write=10";
        str = str + "&won=" + won;
        str = str + "&lost=" + lost;

        var encoding = new System.Text.ASCIIEncoding();
        var postData = encoding.GetBytes(str);

        request.Method = "POST";
        request.ContentType = "application/x-www-form-urlencoded";
        request.ContentLength = postData.Length;

        try {

            using (var stream = request.GetRequestStream()) {
                stream.Write(postData, 0, postData.Length);
            }

            var response = (System.Net.HttpWebResponse)request.GetResponse();

            string response_st = new System.IO.StreamReader(response.GetResponseStream()).ReadToEnd();
            response.Close();

            print("response -" + response_st);

            string[] response_parts = response_st.Split(split_string, StringSplitOptions.None);

            string plus_pct = string.Empty;

            // Percentages are truncated to one decimal, not rounded. For example, pct 0.6667 gives
            // 666, which splits into 66 and 666 - 660 = 6, producing "(66.6%)". A pct of 1 gives
            // "(100%)".
            int _pct = (int)(pct * 1000);

            if(_pct<1000) {
                int before_dec = (int)(pct * 100);
                int after_dec = ((int)(pct * 1000)) - (before_dec * 10);
                plus_pct = "(" + before_dec + "." + after_dec + "%)";
            }else{
                plus_pct = "(100%)";
            }

            // The rank is shown only when signed in. Signed-out players keep the "LEADERS" label
            // set in Start.
            if(!my_fb_id.Equals("null")) {
                driver_rank_bg.text = "RANK: " + response_parts[1] + " " + plus_pct;
                driver_rank.text = "RANK: " + response_parts[1] + " " + plus_pct;
            }

            string[] split_exclamation = new string[]{ "!" };
            string[] split_standing = response_parts[0].Split(split_exclamation, StringSplitOptions.None);

            for(int i=0; i<split_standing.Length; i++) {
                try {
                    string[] split_standing_pound = new string[]{ "#" };
                
                    // Each entry is parsed inside its own try, so a malformed entry is skipped and
                    // its row keeps the values it held before.
                    string[] split_pct_level = split_standing[i].Split(split_standing_pound, StringSplitOptions.None);
                    
                    main_standings_fbid[i] = split_pct_level[0];

                    int _pct2 = (int)(float.Parse(split_pct_level[2], System.Globalization.CultureInfo.InvariantCulture) * 1000);
                    
                    if(_pct2<1000) {
                        int before_dec = (int)(float.Parse(split_pct_level[2], System.Globalization.CultureInfo.InvariantCulture) * 100);
                        int after_dec = ((int)(float.Parse(split_pct_level[2], System.Globalization.CultureInfo.InvariantCulture) * 1000)) - (before_dec * 10);
                        main_standings_pct[i] = before_dec + "." + after_dec + "%";
                    }else{
                        main_standings_pct[i] = "100%";
                    }

                    main_standings_level[i] = int.Parse(split_pct_level[1]);

                    // Stops after the tenth entry, since the leaderboard arrays have ten slots.
                    if (i == 9)
                    {
                        break;
                    }

                }catch{
                    
                }

            }

            got_rank = true;
            // Starts filling rows with entry 0. Its name and picture replies then drive the later
            // rows.
            SetRankFBStuff(main_standings_fbid[0]);
        }catch {
            print("failed");
        }

        // The level is reread from PlayerPrefs and shown whether or not the request succeeded.
        level = PlayerPrefs.GetInt("level", 0);
        driver_level_bg.text = "LVL: " + level_name[level];
        driver_level.text = "LVL: " + level_name[level];

    }


}
