/*
 * Builds the race scene's static set pieces and points the camera at the player's car.
 * CreateFinish lays track past the finish line, a grid of grass tiles, randomly placed background
 * objects, and the finish line with its two boards. CreateStart builds the start line, the
 * building, the tree and its bulbs with their lights; updateStart later re-textures the start line
 * and building for the current venue. CreateShop builds the showroom and its three lights, and
 * createCamera hands the first view to changeCamera, which steps through views 0→1→2→3→0 or jumps
 * to a given one. These methods share venue_mr as a scratch renderer and read the venue tables, so
 * updateStart must run after CreateStart, and a stepped change needs zoom_img and
 * racers[playerIndex] set.
 */
using UnityEngine;
using System;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Stores;

public partial class DragRaceGame : MonoBehaviour, IStoreListener{

	/// <summary>
	/// Fills overrun_track_piece and its parallel _rb, _bc and _mr arrays, scene_objects with _rb
	/// and _bc, and finish_board slots 0 and 1, which must all be allocated already; only the grass
	/// arrays are allocated here. Track pieces are placed end to end: with three pieces their z
	/// values are Q+S+10, Q+S+10+L and Q+S+10+2L, where Q is QUARTER_MILE, S is START_LINE and L is
	/// TRACK_PIECE_LENGTH.
	/// </summary>
	private void CreateFinish(){
		//create track piece past the 402m mark so that you dont just drive off into nothingness
		Vector3 overrun_pos = new Vector3 (0, 0, QUARTER_MILE + 1);
		// The finish line sits at QUARTER_MILE + START_LINE (see finish_line below), so overrun
		// track starts 10 units past it.
		float overrun_z = QUARTER_MILE + START_LINE + 10;
		for (int i = 0; i < overrun_track_piece.Length; i++) {
			overrun_pos.z = overrun_z;
			overrun_z += TRACK_PIECE_LENGTH;
			//create new object and add collider, material, etc
			overrun_track_piece[i] = Instantiate (Resources.Load("track"), overrun_pos, Quaternion.Euler (0, 0, 0)) as GameObject;
			overrun_track_piece[i].isStatic = true;
			// Width follows the venue's track through venue → venue_track → track_x_scale; the
			// texture and normal map below use the same index.
			overrun_track_piece[i].transform.localScale = new Vector3 (track_x_scale[venue_track[venue]], 1.0f, 1.0f);
			// A kinematic rigidbody keeps the piece fixed against physics while its collider still
			// stops the cars.
			overrun_track_piece_rb[i] = overrun_track_piece[i].AddComponent <Rigidbody>();
			overrun_track_piece_rb[i].isKinematic = true;
			overrun_track_piece_bc[i] = overrun_track_piece[i].AddComponent <BoxCollider>();
			// The box is 2 tall with its centre at -1, so it spans local y -2 to 0 and its top
			// face is level with the piece's origin.
			overrun_track_piece_bc[i].center = new Vector3 (0.0f, -1.0f, 0.0f);
			overrun_track_piece_bc[i].size = new Vector3 (4.0f, 2.0f, 4.0f);
			overrun_track_piece_mr[i] = overrun_track_piece[i].GetComponentInChildren <MeshRenderer>();
			overrun_track_piece_mr[i].sharedMaterial = new Material (Shader.Find ("Mobile/Bumped Specular"));
			overrun_track_piece_mr[i].material.mainTexture = track_t[venue_track[venue]];
			overrun_track_piece_mr[i].material.SetTexture ("_BumpMap", track_t_normal[venue_track[venue]]);
			overrun_track_piece_mr[i].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
			overrun_track_piece_mr[i].reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
			overrun_track_piece_mr[i].motionVectors = false;
		}
		//fill the whole background in with grass
		overrun_grass = new GameObject[x_overrun_pieces][];
		overrun_grass_rb = new Rigidbody[x_overrun_pieces][];
		overrun_grass_mr = new MeshRenderer[x_overrun_pieces][];
		overrun_grass_bc = new BoxCollider[x_overrun_pieces][][];
		for (int i = 0; i < x_overrun_pieces; i++) {
			overrun_grass[i] = new GameObject[y_overrun_pieces];
			overrun_grass_rb[i] = new Rigidbody[y_overrun_pieces];
			overrun_grass_mr[i] = new MeshRenderer[y_overrun_pieces];
			overrun_grass_bc[i] = new BoxCollider[y_overrun_pieces][];
			for (int j = 0; j < y_overrun_pieces; j++) {
				// Tiles step by overrun_grass_spacing in x and z, and each drops 0.01 in y per
				// step of i and j. For example, tile (2,3) sits at y = -0.02 - 0.02 - 0.03 =
				// -0.07. Random.Range(0,4) with ints gives 0..3, so the yaw is 0, 90, 180 or 270
				// degrees.
				overrun_grass[i][j] = Instantiate (Resources.Load("terrain_big"), new Vector3 (overrun_x_start + i * (overrun_grass_spacing), -0.02f - i*0.01f - j*0.01f, overrun_z_start + (overrun_grass_spacing) * j), Quaternion.Euler (0, UnityEngine.Random.Range(0, 4) * 90, 0)) as GameObject;
				overrun_grass[i][j].isStatic = true;
				overrun_grass[i][j].transform.localScale = new Vector3 (overrun_grass_size, 1.0f, overrun_grass_size);
				overrun_grass_mr[i][j] = overrun_grass[i][j].GetComponentInChildren <MeshRenderer>();
				overrun_grass_mr[i][j].material = new Material (Shader.Find ("Mobile/Bumped Diffuse"));
				overrun_grass_mr[i][j].material.mainTexture = terrain_big_t;
				overrun_grass_mr[i][j].material.SetTexture ("_BumpMap", terrain_big_t_normal);
				overrun_grass_mr[i][j].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
				overrun_grass_mr[i][j].reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
				overrun_grass_mr[i][j].motionVectors = false;
				overrun_grass_rb[i][j] = overrun_grass[i][j].AddComponent <Rigidbody>();
				overrun_grass_rb[i][j].isKinematic = true;
				overrun_grass_bc[i][j] = new BoxCollider[5];
				overrun_grass_bc[i][j][0] = overrun_grass[i][j].AddComponent <BoxCollider>();
				// With centre -1.31 and height 2.47, the box top is at about -0.075 local, just
				// under the tile surface.
				overrun_grass_bc[i][j][0].center = new Vector3 (0.0f, -1.31f, 0.0f);
				overrun_grass_bc[i][j][0].size = new Vector3 (5.00f, 2.47f, 5.00f);
			}
		}

		//create scene objects for the background to look less barren
		scene_object_texture = Resources.Load ("Texture/"+scene_object_texture_string[skybox_type[this_race]]) as Texture;
		for (int i = 0; i < scene_objects.Length; i++) {
			// Random.Range(1,3) with ints returns 1 or 2, and Random.value is 0..1, so x_z_scale
			// falls in 1.2..4.4 and the height scale in 1..4.
			float x_z_scale = UnityEngine.Random.Range(1, 3) * (1.2f + UnityEngine.Random.value);
			Vector3 scale = new Vector3 (x_z_scale, UnityEngine.Random.Range (1, 3) * (1.0f + UnityEngine.Random.value), x_z_scale);
			// Random.Range(0,50) gives 0..49, so x starts in -25..24.
			int x = UnityEngine.Random.Range(0, 50) - 25;
			//make sure that they arent too close to the track
			if (x < 15 && x > -15) {
				if (x > 0) {
					x += UnityEngine.Random.Range (15, 80);
				} else {
					x -= UnityEngine.Random.Range (15, 80);
				}
			}
			// Objects stand at y 1, with z in 120..419 and an integer yaw in 0..359.
			scene_objects[i] = Instantiate (Resources.Load(scene_object_model_string[skybox_type[this_race]]), new Vector3 (x, 1.0f, 120 + UnityEngine.Random.Range(0, 300)), Quaternion.Euler (0, UnityEngine.Random.Range(0, 360), 0)) as GameObject;
			// venue_mr is reused here as a scratch variable.
			venue_mr = scene_objects[i].GetComponentInChildren<MeshRenderer>();
			venue_mr.material = new Material (Shader.Find ("Mobile/Bumped Diffuse"));
			venue_mr.material.mainTexture = scene_object_texture;
			venue_mr.receiveShadows = false;
			venue_mr.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
			venue_mr.motionVectors = false;
			scene_objects[i].transform.localScale = scale;
			scene_objects_rb[i] = scene_objects[i].AddComponent <Rigidbody>();
			// Unlike the track and grass, these rigidbodies are not kinematic, so physics can move
			// them. Their mass of 100 sets how far a collision pushes them.
			scene_objects_rb[i].mass = 100.0f;
			scene_objects_bc[i] = scene_objects[i].AddComponent <BoxCollider>();
			scene_objects_bc[i].center = new Vector3 (-0.0214f, 1.2210f, 0.0004f);
			scene_objects_bc[i].size = new Vector3 (0.54f, 2.42f, 1.00f);
			scene_objects_bc[i].transform.localScale = scale;
		}

		//create finish line and banners
		finish_line = Instantiate (Resources.Load ("finish"), new Vector3 (0, 0, QUARTER_MILE + START_LINE), new Quaternion (0, 0, 0, 0)) as GameObject;
		finish_line.isStatic = true;
		finish_line.transform.localScale = new Vector3 (track_x_scale[venue_track[venue]], 1.0f, 1.2f);

		venue_mr = finish_line.GetComponentInChildren<MeshRenderer>();
		venue_mr.material = new Material (Shader.Find ("Mobile/Bumped Specular"));
		venue_mr.material.mainTexture = finish_t;
		venue_mr.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
		venue_mr.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
		venue_mr.motionVectors = false;

		// Two identical boards flank the finish line at x = +6 and x = -6, both using finish_t.
		finish_board [0] = Instantiate (Resources.Load ("finishboard"), new Vector3 (6, 0, QUARTER_MILE + START_LINE), new Quaternion (0, 0, 0, 0)) as GameObject;
		finish_board [0].isStatic = true;
		MeshRenderer board_mr_0 = finish_board[0].GetComponentInChildren<MeshRenderer>();
		board_mr_0.material = new Material (Shader.Find ("Mobile/Bumped Specular"));
		board_mr_0.material.mainTexture = finish_t;
		board_mr_0.receiveShadows = false;
		board_mr_0.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
		board_mr_0.motionVectors = false;

		finish_board [1] = Instantiate (Resources.Load ("finishboard"), new Vector3 (-6, 0, QUARTER_MILE + START_LINE), new Quaternion (0, 0, 0, 0)) as GameObject;
		finish_board [1].isStatic = true;
		MeshRenderer board_mr_1 = finish_board[1].GetComponentInChildren<MeshRenderer>();
		board_mr_1.material = new Material (Shader.Find ("Mobile/Bumped Specular"));
		board_mr_1.material.mainTexture = finish_t;
		board_mr_1.receiveShadows = false;
		board_mr_1.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
		board_mr_1.motionVectors = false;
	}
	/// <summary>
	/// Builds the start area in a fixed order. start_line and building must exist before
	/// updateStart can run. The light-tree arrays tree_bulb_small, tree_bulb_big, their _mr arrays,
	/// tree_light_go and tree_light must each already have two outer slots.
	/// </summary>
	private void CreateStart(){
		//create starting line and house, tree
		start_line = Instantiate (Resources.Load ("venue_one_start"), new Vector3 (0, 0, START_LINE + 1.1f), new Quaternion (0, 0, 0, 0)) as GameObject;
		start_line.isStatic = true;
		start_line.transform.localScale = new Vector3 (1.2f, 1.0f, 1.2f);

		venue_mr = start_line.GetComponentInChildren<MeshRenderer>();
		venue_mr.sharedMaterial = new Material (Shader.Find ("Mobile/Bumped Specular"));
		// Venue textures are indexed through venue_texture_type, here and in updateStart.
		venue_mr.material.mainTexture = venue_t[venue_texture_type[venue]];
		venue_mr.material.SetTexture ("_BumpMap", venue_t_normal[venue_texture_type[venue]]);
		venue_mr.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
		venue_mr.motionVectors = false;
		start_rb = start_line.AddComponent <Rigidbody>();
		// A very large mass means a car hitting the start line gives it almost no motion, even
		// though its rigidbody is not kinematic.
		start_rb.mass = 1000000000.0f;
		// Two boxes cover the start piece: a narrow long one near its origin and a wider one
		// centred 4.155 back.
		start_bc_0 = start_line.AddComponent <BoxCollider>();
		start_bc_0.center = new Vector3 (0.0150f, 0.138f, 0.42f);
		start_bc_0.size = new Vector3 (0.158f, 0.300f, 2.337f);
		start_bc_1 = start_line.AddComponent <BoxCollider>();
		start_bc_1.center = new Vector3 (0.0f, 0.15f, -4.1550f);
		start_bc_1.size = new Vector3 (0.45f, 0.307f, 2.6f);
		// The building model comes from building_model_string through venue_building[venue] and
		// sits 20 units behind START_LINE.
		building = Instantiate (Resources.Load(building_model_string[venue_building[venue]]), new Vector3 (0, 0, START_LINE - 20), new Quaternion (0, 0, 0, 0)) as GameObject;
		building.isStatic = true;
		venue_mr = building.GetComponentInChildren<MeshRenderer>();
		venue_mr.sharedMaterial = new Material (Shader.Find ("Mobile/Bumped Specular"));
		venue_mr.material.mainTexture = venue_t[venue_texture_type[venue]];
		venue_mr.material.SetTexture ("_BumpMap", venue_t_normal[venue_texture_type[venue]]);
		venue_mr.receiveShadows = false;
		venue_mr.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
		venue_mr.motionVectors = false;
		tree = Instantiate (Resources.Load("tree"), new Vector3 (0,0.2f,START_LINE+2), new Quaternion (0,0,0,0)) as GameObject;
		tree.isStatic = true;
		venue_mr = tree.GetComponentInChildren<MeshRenderer>();
		venue_mr.sharedMaterial = new Material (Shader.Find ("Mobile/Bumped Specular"));
		venue_mr.material.mainTexture = tree_t;
		venue_mr.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
		venue_mr.motionVectors = false;

		//create starting lights
		for (int i = 0; i < 2; i++) {
			tree_bulb_small [i] = new GameObject[2][];
			tree_bulb_big [i] = new GameObject[2][];
			tree_bulb_small_mr [i] = new MeshRenderer[2][];
			tree_bulb_big_mr [i] = new MeshRenderer[2][];
			tree_light_go [i] = new GameObject[2][];
			tree_light [i] = new Light[2][];

			for (int j = 0; j < 2; j++) {
				tree_bulb_small [i] [j] = new GameObject[2];
				tree_bulb_small_mr [i] [j] = new MeshRenderer[2];
				for (int k = 0; k < 2; k++) {
					tree_bulb_small [i][j][k] = Instantiate (Resources.Load("tree_bulb_small"), new Vector3 (tree_small_x_offset[i][j], 1.300f + k * 0.08f, START_LINE + 1.920f), new Quaternion (0, 0, 0, 0)) as GameObject;
					tree_bulb_small_mr [i][j][k] = tree_bulb_small [i][j][k].GetComponentInChildren <MeshRenderer>();
					tree_bulb_small_mr [i][j][k].sharedMaterial = new Material (Shader.Find ("Mobile/Bumped Specular"));
					tree_bulb_small_mr [i][j][k].material.mainTexture = tree_t;
					tree_bulb_small_mr [i][j][k].material.SetTextureScale ("_MainTex", new Vector2(1.0f, 1.0f));
					tree_bulb_small_mr [i][j][k].material.SetTextureOffset ("_MainTex", new Vector2(0.5f, 0));
					tree_bulb_small_mr [i][j][k].receiveShadows = false;
					tree_bulb_small_mr [i][j][k].reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
					tree_bulb_small_mr [i][j][k].motionVectors = false;
				}
			}
			for (int j = 0; j < 2; j++) {
				// Each group also gets five big bulbs. Their height is 0.52 + 0.64 - 0.16k, so k=0
				// is at 1.16 and k=4 is at 0.52. Groups with j=1 sit 0.05 further along z.
				// tree_y_textureOffset and tree_light_color must have at least five entries.
				tree_bulb_big [i][j] = new GameObject[5];
				tree_bulb_big_mr [i][j] = new MeshRenderer[5];
				tree_light_go [i][j] = new GameObject[5];
				tree_light [i][j] = new Light[5];
				for (int k = 0; k < 5; k++) {
					tree_bulb_big [i][j][k] = Instantiate (Resources.Load ("tree_bulb_big"), new Vector3 (tree_big_x_offset[i][j], 0.520f + (0.640f - k * 0.16f), START_LINE + (2f + j * 0.05f)), Quaternion.Euler(new Vector3(0.0f, tree_big_bulb_rotation[i][j], 0.0f))) as GameObject;
					tree_bulb_big_mr [i][j][k] = tree_bulb_big [i][j][k].GetComponentInChildren <MeshRenderer>();
					tree_bulb_big_mr [i][j][k].material = new Material (Shader.Find ("Mobile/Bumped Specular"));
					tree_bulb_big_mr [i][j][k].material.mainTexture = tree_t;
					tree_bulb_big_mr [i][j][k].material.SetTextureScale ("_MainTex", new Vector2(1.0f, 1.0f));
					tree_bulb_big_mr [i][j][k].material.SetTextureOffset ("_MainTex", new Vector2(0.5f, tree_y_textureOffset[k]));
					tree_bulb_big_mr [i][j][k].receiveShadows = false;
					tree_bulb_big_mr [i][j][k].reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
					tree_bulb_big_mr [i][j][k].motionVectors = false;
					// Each big bulb gets its own named point light, 20 in total, created disabled
					// with range 3. The light's colour follows the bulb's row k, and it sits 0.15
					// toward -z from its bulb.
					tree_light_go [i][j][k] = new GameObject("tree_light[" + i + "][" + j + "][" + k + "]");
					tree_light [i][j][k] = tree_light_go [i][j][k].AddComponent<Light>();
					tree_light [i][j][k].type = LightType.Point;
					tree_light [i][j][k].enabled = false;
					tree_light [i][j][k].color = tree_light_color [k];
					tree_light [i][j][k].shadows = LightShadows.None;
					tree_light [i][j][k].range = 3.0f;
					tree_light_go [i][j][k].transform.position = new Vector3 (tree_bulb_big [i][j][k].transform.position.x, tree_bulb_big [i][j][k].transform.position.y, tree_bulb_big [i][j][k].transform.position.z - 0.15f);
				}
			}
		}
	}
	/// <summary>
	/// Re-applies the current venue's texture pair to the existing start line and building. The
	/// models, tree and bulbs stay as CreateStart made them. This needs CreateStart to have run, or
	/// start_line and building are unset.
	/// </summary>
	private void updateStart(){
		venue_mr = start_line.GetComponentInChildren<MeshRenderer>();
		venue_mr.material = new Material (Shader.Find ("Mobile/Bumped Specular"));
		venue_mr.material.mainTexture = venue_t[venue_texture_type[venue]];
		venue_mr.material.SetTexture ("_BumpMap", venue_t_normal[venue_texture_type[venue]]);
		venue_mr = building.GetComponentInChildren<MeshRenderer>();
		venue_mr.material = new Material (Shader.Find ("Mobile/Bumped Specular"));
		venue_mr.material.mainTexture = venue_t[venue_texture_type[venue]];
		venue_mr.material.SetTexture ("_BumpMap", venue_t_normal[venue_texture_type[venue]]);
	}
	/// <summary>
	/// Builds the showroom shell and floor at the origin. The floor takes the "Materials/tiling"
	/// asset rather than a new shader material.
	/// </summary>
	private void CreateShop(){
		//create a background for the car to be displayed in
		shop = Instantiate (Resources.Load("shop"), new Vector3 (0.000f, 0.00f, 0.000f), Quaternion.Euler (0.00f, 0.00f, 0.00f)) as GameObject;
		MeshRenderer mr = shop.GetComponentInChildren<MeshRenderer>();
		mr.material = new Material (Shader.Find ("Mobile/Bumped Specular"));
		mr.material.mainTexture = Resources.Load ("Texture/shop") as Texture;
		shop.transform.localScale = new Vector3 (0.8f, 0.7f, 0.7f);
		shop_floor = Instantiate (Resources.Load("shop_floor"), new Vector3 (0.000f, 0.00f, 0.000f), Quaternion.Euler (0.00f, 0.00f, 0.00f)) as GameObject;
		shop_floor.transform.localScale = new Vector3 (0.9f, 0.8f, 0.8f);
		mr = shop_floor.GetComponentInChildren<MeshRenderer>();
		mr.material = Resources.Load ("Materials/tiling") as Material;

		// The three arrays are read by the same index i, and shop_light_go and shop_light need at
		// least three slots.
		float[] shop_light_range = new float[]{20.0f, 28, 28.0f};
		float[] shop_light_intensity = new float[]{2.8f, 0.9f, 1.38f};
		Vector3[] shop_light_pos = new Vector3[]{new Vector3 (-4.290f, 3.400f, 1.5f), new Vector3 (5.590f, 2.450f, 1.07f), new Vector3 (2.770f, 2.13f, 4.290f)};
		for (int i = 0; i < 3; i++) {
			shop_light_go [i] = new GameObject ("shop_light~" + i);
			shop_light_go [i].transform.position = shop_light_pos [i];
			shop_light_go [i].transform.rotation = Quaternion.Euler (90, 180, 90);
			shop_light [i] = shop_light_go [i].AddComponent<Light> ();
			shop_light [i].type = LightType.Point;
			shop_light [i].range = shop_light_range [i];
			shop_light [i].intensity = shop_light_intensity[i];
			shop_light[i].enabled = false;
		}
		// Only the middle light casts soft shadows.
		shop_light [1].shadows = LightShadows.Soft;
		// All three lights are already disabled at this point, and creation ends by calling
		// DisableShop.
		DisableShop ();
	}

	/// <summary>
	/// GameObject.Find needs an active object named "main_camera"; if none exists it returns null,
	/// and the GetComponent call then throws.
	/// </summary>
	private void createCamera(){
		//find camera and have it start focused on the car
		camera = GameObject.Find ("main_camera");
		cam = camera.GetComponent<Camera>();
		changeCamera (camera_type_default);
		// This runs after changeCamera has already placed the camera for camera_type_default. The
		// restored cam_type therefore only affects position and field of view once changeCamera is
		// called again.
		if (cam_lock) cam_type = PlayerPrefs.GetInt("cam_type", 0); // the locked view is kept for the next race
	}

	/// <summary>
	/// Passing -1 steps to the next view and updates zoom_img and tilt steering. Any other value is
	/// stored in cam_type with no range check and leaves zoom and steering untouched. camera_view,
	/// cam_pos_offsets and, for views below 2, camera_type_field_of_view must cover that index.
	/// </summary>
	private void changeCamera(int c){
		//c = camera angle, not all cameras are the same for all vehicles, so c can differ, however they are preset
		cam_last = cam_type; //used to determine if we just switched cameras between frames
		if (c == -1) { //if c == -1 - go to the next camera, after the last one go back to the first
			if (cam_type == 0) {
				cam_type = 1;
				zoom_img.enabled = false; //ZOOM effect is not usable in this mode
				// "steer" defaults to -1, so tilt steering turns on only when a stored 1 is found.
				if (PlayerPrefs.GetInt ("steer", -1) == 1) { //use device orientation for steering
					racers [playerIndex].steering = true;
				} else {
					racers [playerIndex].steering = false;
				}
			} else if (cam_type == 1) {
				cam_type = 2;
				zoom_img.enabled = false; //ZOOM effect is not usable in this mode
				if (PlayerPrefs.GetInt ("steer", -1) == 1) { //use device orientation for steering
					racers [playerIndex].steering = true;
				} else {
					racers [playerIndex].steering = false;
				}
			} else if (cam_type == 2) {
				cam_type = 3;
				// After a step, views 1 and 2 hide zoom_img and views 3 and 0 show it. Steering
				// follows the "steer" setting in views 1–3 and is always off in view 0.
				zoom_img.enabled = true;
				if (PlayerPrefs.GetInt ("steer", -1) == 1) { //use device orientation for steering
					racers [playerIndex].steering = true;
				} else {
					racers [playerIndex].steering = false;
				}
			} else if (cam_type == 3) {
				cam_type = 0;
				zoom_img.enabled = true;
				racers [playerIndex].steering = false; //no device orientation with this view
			}
			if (cam_lock) PlayerPrefs.SetInt("cam_type", cam_type); // a view stepped to while locked is kept for the next start
		} else {
			cam_type = c;
		}
		// The position comes from the first entry of the view's camera_view list. The rotation
		// comes from cam_ang, which this method does not change.
		cam_pos = camera_view[cam_type][0];
		cam_pos_offset = cam_pos_offsets [cam_type];
		camera.transform.position = cam_pos;
		camera.transform.rotation = Quaternion.Euler (cam_ang);
		camera.transform.localScale = new Vector3(1.00f, 1.00f, 1.00f);
		// For example, view 3 takes DLib.cockpit_view_fov indexed by the player racer's d_type,
		// while view 1 takes camera_type_field_of_view[1].
		if (cam_type < 2) { //only the first two cameras use the preset field of view, the others use a car specific one
			cam.fieldOfView = camera_type_field_of_view [cam_type]; //have the field of view follow the preset
		} else {
			cam.fieldOfView = DLib.cockpit_view_fov [racers [playerIndex].d_type];
		}
	}
}
