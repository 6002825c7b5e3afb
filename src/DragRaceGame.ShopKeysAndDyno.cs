/*
 * Turns key releases in the showroom and the shop into purchases, selections and view changes, and
 * builds the on-screen dyno chart. The input methods read Input.GetKeyUp, so each key acts once
 * per release, in the frame it happens. Every purchase compares money with a cost, then queues a
 * negative amount in money_to_add and raises money_add instead of lowering money here. Ownership
 * and choices go into PlayerPrefs under keys built from class and car indices. The shop switches
 * between a parts view and a second view through ChangeShopView and shop_view. CreateDynoGraph
 * calls BuildDynoGraphData to fill the bar arrays, then places the chart through GraphImage and
 * GraphText.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public partial class DragRaceGame : MonoBehaviour, IStoreListener
{

    // START OF INPUT

    private void DoKeyStroke_Showroom()
    {

        // Remove ADS
		if (Input.GetKeyUp (KeyCode.W)) {
			// Hands the product id "ads" to the store purchase flow. No money or PlayerPrefs value
			// changes in this method for it.
			BuyProductID("ads");
        }

        if (Input.GetKeyUp(KeyCode.D))
        {
            // ChangeState does not end this method, so the keys below are still checked in the
            // same frame.
            ChangeState(state, GAME_SEASON);
        }

        // buy dragster 0
        if (Input.GetKeyUp(KeyCode.E))
        {
            // The key holds -1 until this car of showroom class showroom_dC is bought, and 1
            // after. A new buy needs money at least the listed cost. A car already owned goes
            // straight to NewDragster at no charge. The F and G blocks repeat this for slots 1 and
            // 2.
            if (PlayerPrefs.GetInt("dr_bought[" + showroom_dC + "]["+0+"]", -1) == -1)
            {
                if (money >= DLib.showroom_cost[showroom_dC][0])
                {
                    PlayerPrefs.SetInt("dr_bought[" + showroom_dC + "][" + 0 + "]", 1);
                    // The cost is queued as a negative amount and flagged by money_add, so money
                    // itself still holds the old total at this point.
                    money_add = true;
                    money_to_add += -1 * (DLib.showroom_cost[showroom_dC][0]);
                    NewDragster(showroom_dC, 0);
                }
                else
                {
                    // Too little money only plays the click sound. No key is written and
                    // NewDragster is not called.
                    audio.PlayOneShot(click);
                }
            }
            else
            {
                NewDragster(showroom_dC, 0);
            }
        }

        // buy dragster 1
        if (Input.GetKeyUp(KeyCode.F))
        {
            if (PlayerPrefs.GetInt("dr_bought[" + showroom_dC + "]["+1+"]", -1) == -1)
            {
                if (money >= DLib.showroom_cost[showroom_dC][1])
                {
                    PlayerPrefs.SetInt("dr_bought[" + showroom_dC + "][" + 1 + "]", 1);
                    money_add = true;
                    money_to_add += -1 * (DLib.showroom_cost[showroom_dC][1]);
                    NewDragster(showroom_dC, 1);
                }
                else
                {
                    audio.PlayOneShot(click);
                }
            }
            else
            {
                NewDragster(showroom_dC, 1);
            }
        }

        // buy dragster 2
        if (Input.GetKeyUp(KeyCode.G))
        {
            if (PlayerPrefs.GetInt("dr_bought[" + showroom_dC + "]["+2+"]", -1) == -1)
            {
                if (money >= DLib.showroom_cost[showroom_dC][2])
                {
                    PlayerPrefs.SetInt("dr_bought[" + showroom_dC + "][" + 2 + "]", 1);
                    money_add = true;
                    money_to_add += -1 * (DLib.showroom_cost[showroom_dC][2]);
                    NewDragster(showroom_dC, 2);
                }
                else
                {
                    audio.PlayOneShot(click);
                }
            }
            else
            {
                NewDragster(showroom_dC, 2);
            }
        }

        // change dragster 0's colors
        if (Input.GetKeyUp(KeyCode.H))
        {

            // Steps the colour index of showroom slot 0 and wraps it to 0 once it reaches the
            // number of texture names for that class and slot. With 3 names it cycles 0, 1, 2, 0.
            // ChangeDragsterTexture then applies the new index. J and K do the same for slots 1
            // and 2.
            showroomdrs[showroom_dC][0].dragster_t_index++;

            if (showroomdrs[showroom_dC][0].dragster_t_index >= DLib.dragster_m_textures_string[showroom_dC][0].Length)
            {
                showroomdrs[showroom_dC][0].dragster_t_index = 0;
            }

            showroomdrs[showroom_dC][0].ChangeDragsterTexture();

        }

        // change dragster 1's colors
        if (Input.GetKeyUp(KeyCode.J))
        {

            showroomdrs[showroom_dC][1].dragster_t_index++;

            if (showroomdrs[showroom_dC][1].dragster_t_index >= DLib.dragster_m_textures_string[showroom_dC][1].Length)
            {
                showroomdrs[showroom_dC][1].dragster_t_index = 0;
            }

            showroomdrs[showroom_dC][1].ChangeDragsterTexture();

        }

        // change dragster 2's colors
        if (Input.GetKeyUp(KeyCode.K))
        {

            showroomdrs[showroom_dC][2].dragster_t_index++;

            if (showroomdrs[showroom_dC][2].dragster_t_index >= DLib.dragster_m_textures_string[showroom_dC][2].Length)
            {
                showroomdrs[showroom_dC][2].dragster_t_index = 0;
            }

            showroomdrs[showroom_dC][2].ChangeDragsterTexture();

        }

        if (Input.GetKeyUp(KeyCode.N))
        {
            // N passes 1 to ChangeShowroomDragsters.
            ChangeShowroomDragsters(1);
        }
    }

    /// <summary>
    /// Checks the shop keys in a fixed order: the leaving keys first, then the keys of the current
    /// shop_view, then the view toggle, the auto practice panel and repair. Keys released in the
    /// same frame can all act, except inside an else-if chain, where only the first matching key is
    /// handled. The parts keys act only in view 0, and the dyno, tire and motor keys only in view
    /// 1.
    /// </summary>
    private void DoKeyStroke_Shop()
    {

        // D goes to the showroom and W to the season screen from any shop level.
        if (Input.GetKeyUp(KeyCode.D))
        {
            ChangeState(state, GAME_SHOWROOM);
        }

        // exit
        if (Input.GetKeyUp(KeyCode.W))
        {
            ChangeState(state, GAME_SEASON);
        }

        // back
        if (Input.GetKeyUp(KeyCode.F))
        {
            // F steps back one level. From a category (shop_level above -1) it calls
            // NavigateShop(shop_level, -1). From the category list itself (-1) it leaves for the
            // season screen.
            if (shop_level > -1)
            {
                NavigateShop(shop_level, -1);
            }
            else
            {
                ChangeState(state, GAME_SEASON);
            }
        }

        // parts view
        if (shop_view == 0)
        {

            // navigate the shop
            if (Input.GetKeyUp(KeyCode.E))
            {
                // E, R, T and Y call NavigateShop with -1 and 0 to 3. Because they form an else-if
                // chain, only the first of them released in a frame counts.
                NavigateShop(-1, 0);
            }
            else if (Input.GetKeyUp(KeyCode.R))
            {
                NavigateShop(-1, 1);
            }
            else if (Input.GetKeyUp(KeyCode.T))
            {
                NavigateShop(-1, 2);
            }
            else if (Input.GetKeyUp(KeyCode.Y))
            {
                NavigateShop(-1, 3);
            }

            // buy parts
            if (Input.GetKeyUp(KeyCode.H))
            {

                // A value of -1 marks the part as not yet owned. Pressing this key for a part that
                // is already owned, or on the category list (shop_level -1), does nothing.
                if (shop_level > -1 && menudrs.part_bought[shop_level][0] == -1)
                {
                    // Money is compared with the full cost of the part in category shop_level,
                    // slot 0. On success the cost is queued and BuyPart records and shows the
                    // part. The J, K and L keys do the same for slots 1 to 3.
                    if (money >= (PLib.p_cost_amt[shop_level][0]))
                    {
                        money_add = true;
                        money_to_add += -1 * (PLib.p_cost_amt[shop_level][0]);
                        BuyPart(shop_level, 0);
                    }
                    else
                    {
                        audio.PlayOneShot(click);
                    }
                }

            }
            else if (Input.GetKeyUp(KeyCode.J))
            {

                if (shop_level > -1 && menudrs.part_bought[shop_level][1] == -1)
                {
                    if (money >= (PLib.p_cost_amt[shop_level][1]))
                    {
                        money_add = true;
                        money_to_add += -1 * (PLib.p_cost_amt[shop_level][1]);
                        BuyPart(shop_level, 1);
                    }
                    else
                    {
                        audio.PlayOneShot(click);
                    }
                }

            }
            else if (Input.GetKeyUp(KeyCode.K))
            {

                if (shop_level > -1 && menudrs.part_bought[shop_level][2] == -1)
                {
                    if (money >= (PLib.p_cost_amt[shop_level][2]))
                    {
                        money_add = true;
                        money_to_add += -1 * (PLib.p_cost_amt[shop_level][2]);
                        BuyPart(shop_level, 2);
                    }
                    else
                    {
                        audio.PlayOneShot(click);
                    }
                }

            }
            else if (Input.GetKeyUp(KeyCode.L))
            {

                if (shop_level > -1 && menudrs.part_bought[shop_level][3] == -1)
                {
                    if (money >= (PLib.p_cost_amt[shop_level][3]))
                    {
                        money_add = true;
                        money_to_add += -1 * (PLib.p_cost_amt[shop_level][3]);
                        BuyPart(shop_level, 3);
                    }
                    else
                    {
                        audio.PlayOneShot(click);
                    }
                }

            }
        }
        else if (shop_view == 1)
        {

            // run dyno
            if (Input.GetKeyUp(KeyCode.E))
            {
                // E shows the dyno UI only while dyno_ran is false, so pressing it again during a
                // shown run does nothing.
                if (dyno_ran == false)
                {
                    EnableDynoUI();
                }
            }

            // tires
            else if (Input.GetKeyUp(KeyCode.R))
            {
                // Switching to tires first hides a dyno UI that is up, then swaps the motor panel
                // for the tire panel. T below does the mirror swap.
                if (dyno_ran == true)
                {
                    DisableDynoUI();
                }

                DisableShopEngines();
                EnableShopTires();
            }

            // motors
            else if (Input.GetKeyUp(KeyCode.T))
            {
                if (dyno_ran == true)
                {
                    DisableDynoUI();
                }

                DisableShopTires();
                EnableShopEngines();

            }

            // motors
            if (showing_engines)
            {
                // buy motor 0
                if (Input.GetKeyUp(KeyCode.U))
                {
                    // The key tracks ownership per class, car and motor, with 0 meaning not owned.
                    // The motor_type is written on a buy the money covers and on an owned motor, so
                    // selecting a motor that is already owned costs nothing and still equips it.
                    if (PlayerPrefs.GetInt("motor_bought[" + MyClass + "][" + MyDragsterIndex + "][" + 0 + "]", 0) == 0)
                    {
                        //buying
                        if (money >= MLib.motor_cost[0])
                        {
                            money_add = true;
                            money_to_add += -1 * (MLib.motor_cost[0]);

                            PlayerPrefs.SetInt("motor_bought[" + MyClass + "][" + MyDragsterIndex + "][" + 0 + "]", 1);

                            PlayerPrefs.SetInt("motor_type[" + MyClass + "][" + MyDragsterIndex + "]", 0);
                        }
                        else
                        {
                            audio.PlayOneShot(click);
                        }
                    }
                    else
                    {
                        //already bought
                        PlayerPrefs.SetInt("motor_type[" + MyClass + "][" + MyDragsterIndex + "]", 0);
                    }
                    // These three lines run after every U, I, O or P press in this panel,
                    // including one the money did not cover. UpdateShopDragster runs before the
                    // banner reads menudrs.m_type, and the motor panel is closed.
                    UpdateShopDragster();
                    DisableShopEngines();
                    p_type[2].texture = Resources.Load("Texture/Parts/" + MLib.motor_shop_string[menudrs.m_type]) as Texture;
                }
                // buy motor 1
                else if (Input.GetKeyUp(KeyCode.I))
                {
                    if (PlayerPrefs.GetInt("motor_bought[" + MyClass + "][" + MyDragsterIndex + "][" + 1 + "]", 0) == 0)
                    {
                        //buying
                        if (money >= MLib.motor_cost[1])
                        {
                            money_add = true;
                            money_to_add += -1 * (MLib.motor_cost[1]);

                            PlayerPrefs.SetInt("motor_bought[" + MyClass + "][" + MyDragsterIndex + "][" + 1 + "]", 1);
                            PlayerPrefs.SetInt("motor_type[" + MyClass + "][" + MyDragsterIndex + "]", 1);
                        }
                        else
                        {
                            audio.PlayOneShot(click);
                        }
                    }
                    else
                    {
                        //already bought
                        PlayerPrefs.SetInt("motor_type[" + MyClass + "][" + MyDragsterIndex + "]", 1);
                    }
                    UpdateShopDragster();
                    DisableShopEngines();
                    p_type[2].texture = Resources.Load("Texture/Parts/" + MLib.motor_shop_string[menudrs.m_type]) as Texture;
                }
                // buy motor 2
                else if (Input.GetKeyUp(KeyCode.O))
                {
                    if (PlayerPrefs.GetInt("motor_bought[" + MyClass + "][" + MyDragsterIndex + "][" + 2 + "]", 0) == 0)
                    {
                        //buying
                        if (money >= MLib.motor_cost[2])
                        {
                            money_add = true;
                            money_to_add += -1 * (MLib.motor_cost[2]);

                            PlayerPrefs.SetInt("motor_bought[" + MyClass + "][" + MyDragsterIndex + "][" + 2 + "]", 1);
                            PlayerPrefs.SetInt("motor_type[" + MyClass + "][" + MyDragsterIndex + "]", 2);
                        }
                        else
                        {
                            audio.PlayOneShot(click);
                        }
                    }
                    else
                    {
                        //already bought
                        PlayerPrefs.SetInt("motor_type[" + MyClass + "][" + MyDragsterIndex + "]", 2);
                    }
                    UpdateShopDragster();
                    DisableShopEngines();
                    p_type[2].texture = Resources.Load("Texture/Parts/" + MLib.motor_shop_string[menudrs.m_type]) as Texture;
                }
                // buy motor 3
                else if (Input.GetKeyUp(KeyCode.P) && DLib.jet_option[menudrs.DragsterClass] == 1)
                {
                    // Reached only when DLib.jet_option for the shop car's class is 1. In other
                    // classes P is ignored.
                    if (PlayerPrefs.GetInt("motor_bought[" + MyClass + "][" + MyDragsterIndex + "][" + 3 + "]", 0) == 0)
                    {
                        //buying
                        if (money >= MLib.motor_cost[3])
                        {
                            money_add = true;
                            money_to_add += -1 * (MLib.motor_cost[3]);

                            PlayerPrefs.SetInt("motor_bought[" + MyClass + "][" + MyDragsterIndex + "][" + 3 + "]", 1);
                            PlayerPrefs.SetInt("motor_type[" + MyClass + "][" + MyDragsterIndex + "]", 3);
                        }
                        else
                        {
                            audio.PlayOneShot(click);
                        }
                    }
                    else
                    {
                        //already bought
                        PlayerPrefs.SetInt("motor_type[" + MyClass + "][" + MyDragsterIndex + "]", 3);
                    }
                    UpdateShopDragster();
                    DisableShopEngines();
                    p_type[2].texture = Resources.Load("Texture/Parts/" + MLib.motor_shop_string[menudrs.m_type]) as Texture;
                }
            }

            // tires
            else if (showing_tires == true)
            {

                // change to tire type 0
                if (Input.GetKeyUp(KeyCode.U) && money >= TLib.tire_cost[0])
                {
                    // If the car already has this tire type and it is worn, the tire is restored
                    // to condition 1 instead of adding one to the stock. Both cases are charged
                    // the same tire_cost; a key the money does not cover does nothing.
                    if (menudrs.t_type == 0 && menudrs.tire_condition < 1)
                    {
                        PlayerPrefs.SetInt("tire_condition[" + MyClass + "][" + MyDragsterIndex + "]", 1);
                    }
                    else
                    {
                        tire_amount[0]++;
                    }
                    // The tire_amount keys carry no class or car index, so the stock is one count
                    // per tire type, shared by all cars. It is written back after every tire
                    // purchase, whether or not it changed.
                    PlayerPrefs.SetInt("tire_amount[0]", tire_amount[0]);

                    money_add = true;
                    money_to_add += -1 * (TLib.tire_cost[0]);

                    // The chosen tire type is stored per class and car, also when a worn tire was
                    // restored. EnableShopTires then runs again for the panel.
                    PlayerPrefs.SetInt("tire_type[" + MyClass + "][" + MyDragsterIndex + "]", 0);

                    EnableShopTires();
                }

                // change to tire type 1
                else if (Input.GetKeyUp(KeyCode.I) && money >= TLib.tire_cost[1])
                {
                    if (menudrs.t_type == 1 && menudrs.tire_condition < 1)
                    {
                        PlayerPrefs.SetInt("tire_condition[" + MyClass + "][" + MyDragsterIndex + "]", 1);
                    }
                    else
                    {
                        tire_amount[1]++;
                    }
                    PlayerPrefs.SetInt("tire_amount[1]", tire_amount[1]);

                    money_add = true;
                    money_to_add += -1 * (TLib.tire_cost[1]);

                    PlayerPrefs.SetInt("tire_type[" + MyClass + "][" + MyDragsterIndex + "]", 1);

                    EnableShopTires();
                }

                // change to tire type 2
                else if (Input.GetKeyUp(KeyCode.O) && money >= TLib.tire_cost[2])
                {
                    if (menudrs.t_type == 2 && menudrs.tire_condition < 1)
                    {
                        PlayerPrefs.SetInt("tire_condition[" + MyClass + "][" + MyDragsterIndex + "]", 1);
                    }
                    else
                    {
                        tire_amount[2]++;
                    }
                    PlayerPrefs.SetInt("tire_amount[2]", tire_amount[2]);

                    money_add = true;
                    money_to_add += -1 * (TLib.tire_cost[2]);

                    PlayerPrefs.SetInt("tire_type[" + MyClass + "][" + MyDragsterIndex + "]", 2);

                    EnableShopTires();
                }
            }
        }
        if (Input.GetKeyUp(KeyCode.N))
        {
            // N toggles between view 0 and view 1 through ChangeShopView.
            ChangeShopView();
        }
        if (Input.GetKeyUp(KeyCode.B))
        {
            // B opens the auto practice panel by moving its background on-screen. It is hidden
            // elsewhere by parking it at (-3000, -3000). The selector marks the stored type: the
            // upper row for 2 and the lower row for 4. It is hidden when no type is stored (-1) or
            // for any other value.
            auto_practice_opened = true;
            auto_practice_bg_rt.anchoredPosition = new Vector2(127f, -132f);
            if (PlayerPrefs.GetInt("auto_practice_type", -1) == 2)
            {
                auto_practice_selector.enabled = true;
                auto_practice_selector_rt.anchoredPosition = new Vector2(-261f, 4f);
            }
            else if (PlayerPrefs.GetInt("auto_practice_type", -1) == 4)
            {
                auto_practice_selector.enabled = true;
                auto_practice_selector_rt.anchoredPosition = new Vector2(-261f, -45f);
            }
            else
            {
                auto_practice_selector.enabled = false;
            }
        }


        // purchase auto practice
        if (Input.GetKeyUp(KeyCode.Alpha3))
        {
            // Alpha3 stores type 2 and the start time as seconds since the Unix epoch. The time is
            // written as a string because PlayerPrefs offers no double setter. No money is queued
            // here. The panel is then closed.
            PlayerPrefs.SetInt("auto_practice_type", 2);
            DateTime epochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            double timestamp = (System.DateTime.UtcNow - epochStart).TotalSeconds;
            PlayerPrefs.SetString("auto_practice_time", timestamp.ToString());

            auto_practice_opened = false;
            auto_practice_bg_rt.anchoredPosition = new Vector2(-3000f, -3000f);
        }
        if (Input.GetKeyUp(KeyCode.Alpha4))
        {
            // Type 4 is stored only while ads_stopped is true. Otherwise the click plays and
            // nothing changes.
            if (ads_stopped)
            {
                PlayerPrefs.SetInt("auto_practice_type", 4);
                DateTime epochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                double timestamp = (System.DateTime.UtcNow - epochStart).TotalSeconds;
                PlayerPrefs.SetString("auto_practice_time", timestamp.ToString());

                auto_practice_opened = false;
                auto_practice_bg_rt.anchoredPosition = new Vector2(-3000f, -3000f);
            }
            else
            {
                audio.PlayOneShot(click);
            }
        }


        // repair damage
        if (Input.GetKeyUp(KeyCode.C))
        {

            // C acts only on a damaged car whose repair the money covers. The charge is
            // damage_repair_cost cut to an int, so a cost of 249.9 queues -249. Part conditions 0
            // to 3 are then reset to 1, both in PlayerPrefs and on menudrs.
            if (menudrs.is_damage)
            {
                if (money >= menudrs.damage_repair_cost)
                {
                    money_add = true;
                    money_to_add += -1 * (int)menudrs.damage_repair_cost;

                    for (int i = 0; i < 4; i++)
                    {
                        for (int x = 0; x < 4; x++)
                        {
                            PlayerPrefs.SetFloat("part_condition[" + menudrs.DragsterClass + "][" + menudrs.DragsterIndex + "][" + i + "]", 1f);
                            menudrs.part_condition[i] = 1f;
                        }
                    }
                    // SetDamage runs on the reset conditions, then SetHorsePower. The damage
                    // banner, type, text and cost are hidden last.
                    menudrs.SetDamage();
                    menudrs.SetHorsePower();

                    damage_bg.enabled = false;
                    damage_type.enabled = false;
                    damage_text.enabled = false;
                    damage_cost.enabled = false;
                }
                else
                {
                    audio.PlayOneShot(click);
                }
            }
        }

    }

    /// <summary>
    /// Toggles shop_view between 0 and 1 and sets the arrows, lights, banners and camera for the
    /// new view. The camera lines run after shop_view is assigned because they index
    /// shop_view_cam_pos and shop_view_cam_lookAt with it. The offsets are added to the shop's
    /// position.
    /// </summary>
    private void ChangeShopView()
    {
        if (shop_view == 0)
        {
            shop_view = 1;

            shop_larrow.enabled = true;
            shop_rarrow.enabled = false;

            // Entering view 1 makes the same NavigateShop(shop_level, -1) call that F uses to step
            // back.
            NavigateShop(shop_level, -1);

            turn_on_shop_lights = true;
            shop_light[0].enabled = true;
            shop_light[1].enabled = false;
            shop_light[2].enabled = false;

            camera.transform.position = new Vector3(shop.transform.position.x + shop_view_cam_pos[shop_view].x, shop.transform.position.y + shop_view_cam_pos[shop_view].y, shop.transform.position.z + shop_view_cam_pos[shop_view].z);
            camera.transform.LookAt(new Vector3(shop.transform.position.x + shop_view_cam_lookAt[shop_view].x, shop.transform.position.y + shop_view_cam_lookAt[shop_view].y, shop.transform.position.z + shop_view_cam_lookAt[shop_view].z));

            DisableShopButtons();

            // The four selected-part overlays are hidden. Banners 0 to 2 become the dyno at $500,
            // the current tire and the current motor, with images chosen by menudrs.t_type and
            // menudrs.m_type.
            for (int i = 0; i < 4; i++)
            {
                p_type[i].enabled = false;
                part_selected_bg[i].enabled = false;
                part_selected_name[i].enabled = false;
                part_selected_cost[i].enabled = false;
            }

            p_bg[0].enabled = true;
            p_bg[0].texture = Resources.Load("Texture/Parts/" + "shop_banner_blue") as Texture;
            p_type[0].enabled = true;
            p_name[0].enabled = true;
            p_cost[0].enabled = true;
            p_type[0].texture = Resources.Load("Texture/Parts/" + "shop_banner_dyno") as Texture;
            p_name[0].text = "DYNO";
            p_cost[0].text = "$500";

            p_bg[1].enabled = true;
            p_bg[1].texture = Resources.Load("Texture/Parts/" + "shop_banner_grey") as Texture;
            p_type[1].enabled = true;
            p_name[1].enabled = true;
            p_cost[1].enabled = true;
            p_type[1].texture = Resources.Load("Texture/Parts/" + TLib.tire_texture_string[menudrs.t_type]) as Texture;
            p_name[1].text = "TIRE";
            p_cost[1].text = "";

            p_bg[2].enabled = true;
            p_bg[2].texture = Resources.Load("Texture/Parts/" + "shop_banner_red") as Texture;
            p_type[2].enabled = true;
            p_name[2].enabled = true;
            p_cost[2].enabled = true;
            p_type[2].texture = Resources.Load("Texture/Parts/" + MLib.motor_shop_string[menudrs.m_type]) as Texture;
            p_name[2].text = "MOTOR";
            p_cost[2].text = "";

            // The fourth banner appears only when the part at PLib.GP_NOS[0], GP_NOS[1] is owned.
            // It reads FILL for $100 while nitrous_amount is below 1, and FULL with no price
            // otherwise.
            if (menudrs.part_bought[PLib.GP_NOS[0]][PLib.GP_NOS[1]] == 1)
            {
                p_bg[3].enabled = true;
                p_bg[3].texture = Resources.Load("Texture/Parts/" + "shop_banner_purple") as Texture;
                p_type[3].enabled = true;
                p_name[3].enabled = true;
                p_cost[3].enabled = true;
                p_type[3].texture = Resources.Load("Texture/Parts/" + "shop_banner_nos") as Texture;
                if (menudrs.nitrous_amount < 1)
                {
                    p_name[3].text = "FILL";
                    p_cost[3].text = "$100";
                }
                else
                {
                    p_name[3].text = "FULL";
                    p_cost[3].text = "";
                }
            }
        }
        else
        {
            shop_view = 0;

            shop_larrow.enabled = false;
            shop_rarrow.enabled = true;

            // disable dyno
            if (dyno_ran == true)
            {
                // Leaving view 1 closes an open dyno and both part panels and brings back the
                // navigation buttons. Each banner's image and name is then restored from the PLib
                // category arrays, with empty costs.
                DisableDynoUI();
            }
            // disable parts
            DisableShopTires();
            DisableShopEngines();

            // enable navigation buttons
            EnableShopButtons();

            // change back to main shop view
            for (int i = 0; i < 4; i++)
            {
                p_bg[i].texture = Resources.Load("Texture/Parts/" + PLib.p_cat_bg_string[i]) as Texture;
                p_type[i].texture = Resources.Load("Texture/Parts/" + PLib.p_cat_type[i]) as Texture;
                p_name[i].text = PLib.p_cat_name[i];
                p_cost[i].text = "";
            }

            // The lights swap back to the reverse of view 1: light 0 off, lights 1 and 2 on.
            shop_light[0].enabled = false;
            shop_light[1].enabled = true;
            shop_light[2].enabled = true;

            camera.transform.position = new Vector3(shop.transform.position.x + shop_view_cam_pos[shop_view].x, shop.transform.position.y + shop_view_cam_pos[shop_view].y, shop.transform.position.z + shop_view_cam_pos[shop_view].z);
            camera.transform.LookAt(new Vector3(shop.transform.position.x + shop_view_cam_lookAt[shop_view].x, shop.transform.position.y + shop_view_cam_lookAt[shop_view].y, shop.transform.position.z + shop_view_cam_lookAt[shop_view].z));
        }

    }

    /// <summary>
    /// Fills graph_bar_pct, graph_bar_rotation_w and graph_bar_rotation_z for 100 bars from
    /// menudrs.hp_map. Each group of 10 bars starts at one hp_map entry and climbs in tenths toward
    /// the next. Bars 90 to 99 climb toward hp_map[10], so the map needs at least 11 entries.
    /// </summary>
    private void BuildDynoGraphData()
    {
        int hp_map_index = 0;
        int temp_hp = 0;
        float temp_step = 0f;
        float hp_rise;

        for (int i = 0; i < (100); i++)
        {

            // Integer division groups bars by ten: bars 0 to 9 use index 0 and bars 90 to 99 use
            // index 9.
            hp_map_index = i / 10;

            temp_hp = (int)menudrs.hp_map[hp_map_index];

            if (hp_map_index == 0)
            {
                // In the first group the step is the rise to hp_map[1], so bars 0 to 9 climb from
                // hp_map[0] by tenths of that rise, as in the other groups.
                hp_rise = menudrs.hp_map[1] - menudrs.hp_map[0];
            }
            else if (hp_map_index < 10)
            {
                // Since i stops at 99, hp_map_index is at most 9 here, so the highest entry read
                // is hp_map[10].
                hp_rise = (menudrs.hp_map[hp_map_index + 1] - menudrs.hp_map[hp_map_index]);
            }
            else
            {
                hp_rise = 0f;
            }

            // Example: for bar 23, hp_map_index is 2. With hp_map[2] at 4000 and hp_map[3] at
            // 5000, the step is 1000 times 0.3, so the bar stands at 4300.
            temp_step = hp_rise * ((float)(i - (hp_map_index * 10)) / 10f);

            // Dividing by 11000 turns horse power into a 0 to 1 share of chart height. 4300 gives
            // about 0.39. The value 11000 matches the top grid label in CreateDynoGraph, and
            // values above it give a share over 1.
            graph_bar_pct[i] = ((float)temp_hp + temp_step) / 11000f;

            float side = 0;
            // bottom is one bar's width in pixels, a hundredth of a chart 0.7 of the screen wide.
            // side is the pixel rise from the previous bar on a chart half the screen high.
            float bottom = Screen.width * 0.7f / 100;
            float w = 0;
            float z = 0;

            // if not the first bar
            if (i > 0)
            {

                side = Screen.height * 0.5f * (graph_bar_pct[i] - graph_bar_pct[i - 1]);

                // w is the sloped segment's length over the bar width, used as the bar's x scale
                // so neighbouring bars meet. z is the slope angle in degrees. A rise equal to the
                // width gives w about 1.414 and z 45. Bar 0 is skipped, so its entries keep
                // whatever values they held.
                w = Mathf.Sqrt(Mathf.Pow(side, 2) + Mathf.Pow(bottom, 2)) / bottom;

                graph_bar_rotation_w[i] = w;

                // calculate rotate z
                z = Mathf.Atan2(side, bottom) * (180.0f / Mathf.PI);

                graph_bar_rotation_z[i] = z;

            }

        }
    }

    /// <summary>
    /// Records a part whose cost the shop has already queued, rebuilds the shop car with it and
    /// shows it equipped.
    /// </summary>
    void BuyPart(int category, int slot)
    {
        // The ownership key carries class, car, category and slot, so each car keeps its own
        // parts. menudrs.part_bought is set as well before UpdateShopDragster runs.
        PlayerPrefs.SetInt("part_bought[" + menudrs.DragsterClass + "][" + menudrs.DragsterIndex + "][" + category + "][" + slot + "]", 1);
        menudrs.part_bought[category][slot] = 1;
        UpdateShopDragster();
        menudrs_down = true;
        NavigateShop(slot, category);
    }

    /// <summary>
    /// Builds the dyno chart that updateShop fills and DestroyGraph removes: background, axes, 10
    /// grid lines, 17 labels, 100 hidden bars, the last run's bars and the MAX HP and RPM texts.
    /// This run's bars are then kept as the last run.
    /// </summary>
    void CreateDynoGraph()
    {
        // The bar data is built first because the bar loop below reads graph_bar_pct and both
        // rotation arrays.
        BuildDynoGraphData();
        // Chart region in pixels: it starts at 15% of screen width and 20% of screen height, and
        // spans 70% of the width and 50% of the height.
        float left = Screen.width * 0.15f, bottom = Screen.height * 0.2f, width = Screen.width * 0.7f, height = Screen.height * 0.5f;
        // GraphImage pivots at half height, so the background and the vertical axis are centred at
        // bottom plus half the height to span from bottom to top.
        graph = GraphImage("graph", out graph_go, out graph_rt, left, bottom + height * 0.5f, width, height, new Color(0f, 0f, 0f, 0.6f));
        graph_vert = GraphImage("graph_vert", out graph_vert_go, out graph_vert_rt, left, bottom + height * 0.5f, 2, height, Color.white);
        graph_hor = GraphImage("graph_hor", out graph_hor_go, out graph_hor_rt, left, bottom, width, 2, Color.white);
        graph_grid_go = new GameObject[10]; graph_grid = new RawImage[10]; graph_grid_rt = new RectTransform[10];
        graph_text_go = new GameObject[17]; graph_text = new Text[17]; graph_text_rt = new RectTransform[17];
        for (int i = 0; i < 10; i++)
        {
            graph_grid[i] = GraphImage("graph_grid" + i, out graph_grid_go[i], out graph_grid_rt[i], left, bottom + height * (i + 1) / 10f, width, 1, Color.gray);
            // Ten grid lines sit at each tenth of the height, labelled 1100 to 11000 to match the
            // 11000 scale in BuildDynoGraphData.
            graph_text[i] = GraphText("graph_text" + i, out graph_text_go[i], out graph_text_rt[i], left - calcX(60), bottom + height * (i + 1) / 10f, "" + (1100 * (i + 1)));
        }
        for (int i = 0; i < 7; i++)
        {
            // Seven RPM labels are spread evenly across the width, in sixths of 10000 cut to int:
            // 0, 1666, 3333, 5000, 6666, 8333, 10000.
            graph_text[10 + i] = GraphText("graph_text" + (10 + i), out graph_text_go[10 + i], out graph_text_rt[10 + i], left + width * i / 6f, bottom - calcY(20), "" + (int)(10000f * i / 6f));
        }
        graph_bar_go = new GameObject[100]; graph_bar = new RawImage[100]; graph_bar_rt = new RectTransform[100];
        last_graph_bar_go = new GameObject[100]; last_graph_bar = new RawImage[100]; last_graph_bar_rt = new RectTransform[100];
        // -1 in the first entry marks that no earlier run is stored. Only otherwise are grey
        // last-run bars drawn.
        bool had_last = last_dyno_pct[0] != -1.0f;
        for (int i = 0; i < 100; i++)
        {
            if (had_last)
            {
                // Each grey bar is drawn from last_dyno_* before the same index is overwritten
                // later in this iteration, so it still shows the earlier run.
                last_graph_bar[i] = GraphImage("last_graph_bar" + i, out last_graph_bar_go[i], out last_graph_bar_rt[i], left + i * width / 100, bottom + last_dyno_pct[i] * height, width / 100, 2, Color.gray);
                last_graph_bar_go[i].transform.rotation = Quaternion.Euler(0f, 0f, last_dyno_rotation_z[i]);
                last_graph_bar_go[i].transform.localScale = new Vector3(Mathf.Max(1f, last_dyno_rotation_w[i]), 1f, 1f);
            }
            graph_bar[i] = GraphImage("graph_bar" + i, out graph_bar_go[i], out graph_bar_rt[i], left + i * width / 100, bottom + graph_bar_pct[i] * height, width / 100, 2, Color.green);
            graph_bar_go[i].transform.rotation = Quaternion.Euler(0f, 0f, graph_bar_rotation_z[i]);
            // The scale is kept at least 1 so a bar whose w is below 1, such as one with w 0, is
            // not narrower than its slot. The current bars start hidden.
            graph_bar_go[i].transform.localScale = new Vector3(Mathf.Max(1f, graph_bar_rotation_w[i]), 1f, 1f);
            graph_bar[i].enabled = false;
            // This run becomes the last run in memory and in PlayerPrefs, keyed by class, car and
            // bar index, so the next chart can show it as the grey line.
            last_dyno_rotation_z[i] = graph_bar_rotation_z[i]; last_dyno_rotation_w[i] = graph_bar_rotation_w[i]; last_dyno_pct[i] = graph_bar_pct[i];
            PlayerPrefs.SetFloat("last_dyno_rotation_z[" + menudrs.DragsterClass + "][" + menudrs.DragsterIndex + "][" + i + "]", graph_bar_rotation_z[i]);
            PlayerPrefs.SetFloat("last_dyno_rotation_w[" + menudrs.DragsterClass + "][" + menudrs.DragsterIndex + "][" + i + "]", graph_bar_rotation_w[i]);
            PlayerPrefs.SetFloat("last_dyno_pct[" + menudrs.DragsterClass + "][" + menudrs.DragsterIndex + "][" + i + "]", graph_bar_pct[i]);
        }
        // Both texts sit just above the chart's top edge and start at 0.
        graph_hp = GraphText("graph_hp", out graph_hp_go, out graph_hp_rt, left + calcX(20), bottom + height + calcY(20), "MAX HP: 0");
        graph_rpm = GraphText("graph_rpm", out graph_rpm_go, out graph_rpm_rt, left + width * 0.6f, bottom + height + calcY(20), "RPM: 0");
    }

    /// <summary>
    /// Creates a RawImage on a new GameObject, anchored at the parent's bottom-left corner with its
    /// pivot at the left middle. This makes x the left edge and y the vertical centre, while w and
    /// h set the size and c the colour. It is parented to shop_ui_go keeping its world position,
    /// and the out parameters return the object and its RectTransform.
    /// </summary>
    private RawImage GraphImage(string name, out GameObject go, out RectTransform rt, float x, float y, float w, float h, Color c)
    {
        go = new GameObject(name);
        RawImage img = go.AddComponent<RawImage>();
        rt = img.GetComponent<RectTransform>();
        rt.anchorMin = new Vector2(0, 0);
        rt.anchorMax = new Vector2(0, 0);
        rt.pivot = new Vector2(0, 0.5f);
        rt.sizeDelta = new Vector2(w, h);
        rt.anchoredPosition = new Vector2(x, y);
        img.color = c;
        go.transform.SetParent(shop_ui_go.transform, true);
        return img;
    }

    /// <summary>
    /// Builds a white Text the same way as GraphImage, with a box sized through calcX and calcY.
    /// Overflow is allowed, so a longer label is not wrapped or cut. The font size scales 14 by
    /// screen width over 752 and is cut to int: 1504 pixels wide gives 28, and 1000 gives 18.
    /// </summary>
    private Text GraphText(string name, out GameObject go, out RectTransform rt, float x, float y, string s)
    {
        go = new GameObject(name);
        Text t = go.AddComponent<Text>();
        rt = t.GetComponent<RectTransform>();
        rt.anchorMin = new Vector2(0, 0);
        rt.anchorMax = new Vector2(0, 0);
        rt.pivot = new Vector2(0, 0.5f);
        rt.sizeDelta = new Vector2(calcX(200), calcY(30));
        rt.anchoredPosition = new Vector2(x, y);
        t.font = Resources.Load("Fonts/SERPNTB") as Font;
        t.fontSize = (int)(14 * (Screen.width / 752f));
        t.horizontalOverflow = HorizontalWrapMode.Overflow;
        t.color = Color.white;
        t.text = s;
        go.transform.SetParent(shop_ui_go.transform, true);
        return t;
    }
}
