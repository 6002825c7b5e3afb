/*
 * Handles finger releases on the shop and bracket screens, turning each touch's position, taken as
 * a fraction of screen width and height, into a button region. Shop taps navigate, buy parts,
 * engines, tires, nitrous, repairs and auto-practice time, or start store purchases; bracket taps
 * step through the post-race and season-end screens or scroll the bracket. A purchase does not
 * change money directly: it sets money_add and adds a negative amount to money_to_add. Ownership
 * and selections live in PlayerPrefs under keys built from class and dragster index, and lists are
 * re-enabled after a change so their labels are rebuilt. Chartboost interstitial events pause and
 * resume game time.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using ChartboostSDK;

using UnityEngine.Purchasing;
public partial class DragRaceGame : MonoBehaviour, IStoreListener {

    /// <summary>
    /// Acts only on touches in the Ended phase, so a button fires on release, and handles every
    /// touch of the frame in turn. Unity measures touch y from the bottom of the screen, so "y &gt;
    /// 0.9 * height" is the top band. While the auto-practice panel is open it takes every tap, and
    /// the normal shop regions below are not checked.
    /// </summary>
    void DoTouchScreen_Shop() {
        if (Input.touchCount > 0) {
            for (int i = 0; i < Input.touchCount; i++) {
                CurrentTouch = Input.GetTouch(i);
                if (CurrentTouch.phase.Equals(TouchPhase.Ended)) {
                        if (auto_practice_opened) {
                            // With the panel open, only the band between 50% and 90% of the height
                            // picks an option. The left half picks type 2 and the right half picks
                            // type 4. Any tap outside this band just closes the panel.
                            if (CurrentTouch.position.y > Screen.height * 0.5f) {
                                if (CurrentTouch.position.y < Screen.height * 0.9f) {
                                    if (CurrentTouch.position.x < Screen.width / 2f) {
                                        PlayerPrefs.SetInt("auto_practice_type", 2);
                                        // The start time is saved as seconds since the Unix epoch,
                                        // written as text because PlayerPrefs has no setter for a
                                        // double.
                                        double tSinceEpoch = System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds;
                                        PlayerPrefs.SetString("auto_practice_time", tSinceEpoch + "");
                                        auto_practice_opened = false;
                                        // Moving the panel to (-3000, -3000) pushes it off-screen.
                                        // That is how it is hidden; it is never disabled.
                                        auto_practice_bg_rt.anchoredPosition = new Vector2(-3000f, -3000f);
                                        auto_practice_text.text = "1 HOUR";
                                        auto_practice_text_bg.text = "1 HOUR";
                                    } else {
                                    // The right-hand option can only be chosen once ads_stopped is
                                    // true. Until then the tap starts the "ads" store purchase and
                                    // saves nothing.
                                    if (ads_stopped == true) {
                                        PlayerPrefs.SetInt("auto_practice_type", 4);
                                        double tSinceEpoch = System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds;
                                        PlayerPrefs.SetString("auto_practice_time", tSinceEpoch + "");
                                        auto_practice_opened = false;
                                        auto_practice_bg_rt.anchoredPosition = new Vector2(-3000f, -3000f);
                                        auto_practice_text.text = "15 MIN";
                                        auto_practice_text_bg.text = "15 MIN";
                                    } else {
                                        // Nothing is stored and the panel stays open, so the
                                        // player can still choose the left option after the store
                                        // flow.
                                        BuyProductID("ads");
                                    }
                                    }
                                } else {
                                    // Taps at or above 90% of the height close the panel without
                                    // changing the saved type.
                                    auto_practice_opened = false;
                                    auto_practice_bg_rt.anchoredPosition = new Vector2(-3000f, -3000f);
                                }
                            } else {
                                // Taps in the lower half close the panel without changing the
                                // saved type.
                                auto_practice_opened = false;
                                auto_practice_bg_rt.anchoredPosition = new Vector2(-3000f, -3000f);
                        }
                        } else {
                            // The top-right corner (above 90% height, right 10% width) is the
                            // restore button. It runs only while the "restored" pref is 0; GetInt
                            // also returns 0 when the key was never set.
                            if (CurrentTouch.position.y > Screen.height * 0.9f) {
                                if (CurrentTouch.position.x > Screen.width * 0.9f) {
                                    if (PlayerPrefs.GetInt("restored") == 0) {
                                        RestorePurchases();
                                    }
                                    // Skips the rest for this touch. Without it, the same tap
                                    // would also fall into the top band below and open the
                                    // auto-practice panel.
                                    continue;
                                }
                            }

                            // The bottom 15% is the menu bar, split at 26% and 74% of the width.
                            // For example, on a 1000-pixel-wide screen x = 300 lands in the middle
                            // part (260 to 740) and starts the "atm" purchase.
                            if (CurrentTouch.position.y < Screen.height * 0.15f) {
                                audio.PlayOneShot(blip);
                                if (CurrentTouch.position.x < Screen.width * .26f) {
                                    ChangeState(state, GAME_MAIN);
                                } else if (CurrentTouch.position.x < Screen.width * .74f) {
                                    BuyProductID("atm");
                                } else {
                                    // The right button works as a back button. It first hides a
                                    // dyno run, then leaves a part category for the category grid,
                                    // and only from the grid does it go to the season screen.
                                    if (showing_dyno) {
                                        DisableDynoUI();
                                    }
                                    else if(shop_level > -1) {
                                        NavigateShop(shop_level, -1);
                                    } else {
                                        ChangeState(state, GAME_SEASON);
                                    }
                                }
                            } else if (CurrentTouch.position.y > Screen.height * 0.9f) {
                                // The rest of the top band opens the auto-practice panel. First
                                // the shop is reset to its grid (view 0), or the dyno run and the
                                // tire and engine lists are hidden (view 1), so the panel is the
                                // only overlay.
                                if (shop_view == 0) {
                                NavigateShop(0, -1);
                                } else {
                                    if(showing_dyno) {
                                        DisableDynoUI();
                                    }
                                    DisableShopTires();
                                    DisableShopEngines();
                                }
                                auto_practice_opened = true;
                                auto_practice_bg_rt.anchoredPosition = new Vector2(127f, -132f);
                                // The selector marks the saved option, at the left slot for type 2
                                // and at the right slot for type 4. With the default -1, or any
                                // other value, it is hidden.
                                if (PlayerPrefs.GetInt("auto_practice_type", -1) == 2) {
                                    auto_practice_selector.enabled = true;
                                    auto_practice_selector_rt.anchoredPosition = new Vector2(-347f, -36f);
                                } else if (PlayerPrefs.GetInt("auto_practice_type", -1) == 4) {
                                    auto_practice_selector.enabled = true;
                                    auto_practice_selector_rt.anchoredPosition = new Vector2(-108f, -36);
                                } else {
                                    auto_practice_selector.enabled = false;
                                }

                            } else if (CurrentTouch.position.x < Screen.width * 0.1f) {
                                audio.PlayOneShot(blip);
                                if (shop_view == 1) {
                                    ChangeShopView();
                                }
                            } else if (CurrentTouch.position.x > Screen.width * 0.9f) {
                                audio.PlayOneShot(blip);
                                if (shop_view == 0) {
                                    ChangeShopView();
                                }
                            } else if (CurrentTouch.position.y < Screen.height * 0.5f) {
                                if (shop_view == 0) {
                                    if (CurrentTouch.position.x < Screen.width * 0.25f) {
                                        NavigateShop(-1, 0);
                                    } else if (CurrentTouch.position.x < Screen.width * 0.5f) {
                                        NavigateShop(-1, 1);
                                    } else if (CurrentTouch.position.x < Screen.width * 0.75f) {
                                        NavigateShop(-1, 2);
                                    } else {
                                        NavigateShop(-1, 3);
                                    }
                                } else {
                                    if (shop_view == 1) {
                                        // In view 1 the row acts only while no part category is
                                        // open (shop_level == -1). The buttons are a dyno run for
                                        // 500, the tire list, the engine list, and a nitrous
                                        // refill for 50.
                                        if (shop_level == -1) {
                                            if (CurrentTouch.position.x < Screen.width * 0.25f) {
                                                if (money >= 500 && !dyno_ran) {
                                                    audio.PlayOneShot(blip);
                                                    money_add = true;
                                                    money_to_add += -500;
                                                    // Buying a dyno run (500) shows the dyno UI. While a
                                                    // run is shown, the tap is refused with a click.
                                                    if (!dyno_ran) {
                                                        EnableDynoUI();
                                                    }

                                                } else {
                                                    // Not enough money, or a dyno run is already shown:
                                                    // the click sound signals the refusal.
                                                    audio.PlayOneShot(click);
                                                }
                                            } else if (CurrentTouch.position.x < Screen.width * 0.50f) {
                                                audio.PlayOneShot(blip);
                                                // Opening the tire or engine list hides a dyno run
                                                // and the other list, so only one overlay shows at
                                                // a time.
                                                if (dyno_ran) {
                                                    DisableDynoUI();
                                                }
                                                DisableShopEngines();
                                                EnableShopTires();
                                            } else if (CurrentTouch.position.x < Screen.width * 0.75f) {
                                                audio.PlayOneShot(blip);
                                                if (dyno_ran) {
                                                    DisableDynoUI();
                                                }
                                                DisableShopTires();
                                                EnableShopEngines();
                                            } else {
                                                // The refill works only below full, and it costs 50.
                                                // It writes the pref and sets both the race copy and
                                                // the menu copy of nitrous to 1. A tap on a full
                                                // tank does nothing and plays no sound.
                                                if (racers[playerIndex].nitrous_amount < 1f) {
                                                    if (money >= 50) {
                                                        PlayerPrefs.SetFloat("nitrous_amount", 1f);
                                                        racers[playerIndex].nitrous_amount = menudrs.nitrous_amount = 1f;
                                                        p_name[3].text = "FULL"; p_cost[3].text = "";
                                                        audio.PlayOneShot(nitro_fill);
                                                        money_add = true;
                                                        money_to_add += -50;
                                                    } else {
                                                        audio.PlayOneShot(click);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            } else {
                                // The band from 50% to 90% height. In view 0 it holds the repair
                                // button and the detail slots of an open category; in view 1 it
                                // holds the tire or engine list.
                                if (shop_view == 0) {
                                    if (menudrs.is_damage) {
                                        // The repair button is the right quarter, and it is active
                                        // only on the category grid while the car is damaged.
                                        if (CurrentTouch.position.x > Screen.width * 0.75f && shop_level == -1) {
                                            if (money >= menudrs.damage_repair_cost) {
                                                audio.PlayOneShot(blip);
                                                money_add = true;
                                                // damage_repair_cost is cast to int before it is
                                                // subtracted, so any fractional part is dropped from
                                                // the charge. The affordability check above still
                                                // compares against the uncast value.
                                                money_to_add += -(int)menudrs.damage_repair_cost;
                                                for (int k = 0; k < 4; k++) {
                                                    for (int l = 0; l < 4; l++) {
                                                        // Each of the four part_condition entries is set to
                                                        // 1, both in PlayerPrefs (keyed by class and
                                                        // dragster index) and on the car. SetDamage and
                                                        // SetHorsePower then recompute from those values.
                                                        PlayerPrefs.SetFloat("part_condition[" + menudrs.DragsterClass + "][" + menudrs.DragsterIndex + "][" + k + "]", 1f);
                                                        menudrs.part_condition[k] = 1f;
                                                    }
                                                }
                                                menudrs.SetDamage();
                                                menudrs.SetHorsePower();
                                                damage_bg.enabled = false;
                                                damage_type.enabled = false;
                                                damage_text.enabled = false;
                                                damage_cost.enabled = false;
                                            } else {
                                                audio.PlayOneShot(click);
                                            }
                                            // Ends handling of this touch so the repair tap is not
                                            // also read as a part purchase below.
                                            continue;
                                        }
                                    }
                                    // Inside a category, the quarters pick parts 0 to 3. A
                                    // part_bought value of -1 means not owned, and only then is
                                    // BuyPart charged. If the part is already owned or cannot be
                                    // afforded, the tap returns to the category grid instead.
                                    if (shop_level > -1) {
                                        if (CurrentTouch.position.x < Screen.width * 0.25f) {
                                            if (menudrs.part_bought[shop_level][0] == -1) {
                                                if (money >= PLib.p_cost_amt[shop_level][0]) {
                                                    money_add = true;
                                                    money_to_add += -PLib.p_cost_amt[shop_level][0];
                                                    BuyPart(shop_level, 0);
                                                } else {
                                                    audio.PlayOneShot(click);
                                                    NavigateShop(0, -1);
                                                }
                                            } else {
                                                NavigateShop(0, -1);
                                            }
                                        } else if (CurrentTouch.position.x < Screen.width * 0.50f) {
                                            if (menudrs.part_bought[shop_level][1] == -1) {
                                                if (money >= PLib.p_cost_amt[shop_level][1]) {
                                                    money_add = true;
                                                    money_to_add += -PLib.p_cost_amt[shop_level][1];
                                                    BuyPart(shop_level, 1);
                                                } else {
                                                    audio.PlayOneShot(click);
                                                    NavigateShop(1, -1);
                                                }
                                            } else {
                                                NavigateShop(1, -1);
                                            }
                                        } else if (CurrentTouch.position.x < Screen.width * 0.75f) {
                                            if (menudrs.part_bought[shop_level][2] == -1) {
                                                if (money >= PLib.p_cost_amt[shop_level][2]) {
                                                    money_add = true;
                                                    money_to_add += -PLib.p_cost_amt[shop_level][2];
                                                    BuyPart(shop_level, 2);
                                                } else {
                                                    audio.PlayOneShot(click);
                                                    NavigateShop(2, -1);
                                                }
                                            } else {
                                                NavigateShop(2, -1);
                                            }
                                        } else {

                                            if (menudrs.part_bought[shop_level][3] == -1) {
                                                if (money >= PLib.p_cost_amt[shop_level][3]) {
                                                    money_add = true;
                                                    money_to_add += -PLib.p_cost_amt[shop_level][3];
                                                    BuyPart(shop_level, 3);
                                                } else {
                                                    audio.PlayOneShot(click);
                                                    NavigateShop(3, -1);
                                                }
                                            } else {
                                                NavigateShop(3, -1);
                                            }
                                        }
                                    }
                                } else{ 
                                    // In view 1 with the engine list shown, the quarters pick
                                    // motors 0 to 3. A missing motor_bought key reads as 0,
                                    // meaning not owned. Buying a motor marks it owned and also
                                    // equips it through motor_type. Tapping an owned motor only
                                    // equips it, at no cost.
                                    if (showing_engines) {
                                        if (CurrentTouch.position.x < Screen.width * 0.25f) {
                                            if (PlayerPrefs.GetInt("motor_bought[" + MyClass + "][" + MyDragsterIndex + "][0]", 0) == 0) {
                                                if (money >= MLib.motor_cost[0]) {
                                                    money_add = true;
                                                    money_to_add += -MLib.motor_cost[0];
                                                    PlayerPrefs.SetInt("motor_bought[" + MyClass + "][" + MyDragsterIndex + "][0]", 1);
                                                    PlayerPrefs.SetInt("motor_type[" + MyClass + "][" + MyDragsterIndex + "]", 0);
                                                } else {
                                                    audio.PlayOneShot(click);
                                                }
                                            } else {
                                                PlayerPrefs.SetInt("motor_type[" + MyClass + "][" + MyDragsterIndex + "]", 0);
                                            }
                                        } else if (CurrentTouch.position.x < Screen.width * 0.50f) {
                                            if (PlayerPrefs.GetInt("motor_bought[" + MyClass + "][" + MyDragsterIndex + "][1]", 0) == 0) {
                                                if (money >= MLib.motor_cost[1]) {
                                                    money_add = true;
                                                    money_to_add += -MLib.motor_cost[1];
                                                    PlayerPrefs.SetInt("motor_bought[" + MyClass + "][" + MyDragsterIndex + "][1]", 1);
                                                    PlayerPrefs.SetInt("motor_type[" + MyClass + "][" + MyDragsterIndex + "]", 1);
                                                } else {
                                                    audio.PlayOneShot(click);
                                                }
                                            } else {
                                                PlayerPrefs.SetInt("motor_type[" + MyClass + "][" + MyDragsterIndex + "]", 1);
                                            }
                                        } else if (CurrentTouch.position.x < Screen.width * 0.75f) {
                                            if (PlayerPrefs.GetInt("motor_bought[" + MyClass + "][" + MyDragsterIndex + "][2]", 0) == 0) {
                                                if (money >= MLib.motor_cost[2]) {
                                                    money_add = true;
                                                    money_to_add += -MLib.motor_cost[2];
                                                    PlayerPrefs.SetInt("motor_bought[" + MyClass + "][" + MyDragsterIndex + "][2]", 1);
                                                    PlayerPrefs.SetInt("motor_type[" + MyClass + "][" + MyDragsterIndex + "]", 2);
                                                } else {
                                                    audio.PlayOneShot(click);
                                                }
                                            } else {
                                                PlayerPrefs.SetInt("motor_type[" + MyClass + "][" + MyDragsterIndex + "]", 2);
                                            }
                                        } else {
                                            // The fourth slot works only when DLib.jet_option for
                                            // the car's class is 1. This matches the slot that
                                            // EnableShopEngines shows.
                                            if (DLib.jet_option[menudrs.DragsterClass] == 1) {
                                                if (PlayerPrefs.GetInt("motor_bought[" + MyClass + "][" + MyDragsterIndex + "][3]", 0) == 0) {
                                                    if (money >= MLib.motor_cost[3]) {
                                                        money_add = true;
                                                        money_to_add += -MLib.motor_cost[3];
                                                        PlayerPrefs.SetInt("motor_bought[" + MyClass + "][" + MyDragsterIndex + "][3]", 1);
                                                        PlayerPrefs.SetInt("motor_type[" + MyClass + "][" + MyDragsterIndex + "]", 3);
                                                    } else {
                                                        audio.PlayOneShot(click);
                                                    }
                                                } else {
                                                    PlayerPrefs.SetInt("motor_type[" + MyClass + "][" + MyDragsterIndex + "]", 3);
                                                }
                                            }
                                        }
                                        // The shop car is rebuilt, and the list and the engine category
                                        // icon are reloaded, so they show whichever motor type is now set.
                                        UpdateShopDragster();
                                        EnableShopEngines();
                                        p_type[2].texture = Resources.Load("Texture/Parts/" + MLib.motor_shop_string[menudrs.m_type]) as Texture;
                                    } else {
                                        // The tire list splits the width into thirds, for types 0,
                                        // 1 and 2. tire_amount is a spare count per type, saved
                                        // under a key without class or index, so spares are shared
                                        // by all cars.
                                        if(showing_tires) { 
                                        int temp_type = -1;
                                        if (CurrentTouch.position.x < Screen.width * 0.33f) {
                                            temp_type = 0;
                                        } else if (CurrentTouch.position.x < Screen.width * 0.66f) {
                                            temp_type = 1;
                                        } else {
                                            temp_type = 2;
                                        }
                                        if (temp_type > -1) {
                                            // Choosing a different type: with spares in stock, one
                                            // is used, but only if the current tires are worn
                                            // (condition below 1); fresh tires stay on. With no
                                            // spares, new tires are bought and fitted straight
                                            // away, and the stock stays at 0.
                                            if (menudrs.t_type != temp_type) {
                                                if (tire_amount[temp_type] > 0) {
                                                    if (menudrs.tire_condition < 1) {
                                                        tire_amount[temp_type]--;
                                                        PlayerPrefs.SetInt("tire_amount[" + temp_type + "]", tire_amount[temp_type]);
                                                        PlayerPrefs.SetInt("tire_type[" + MyClass + "][" + MyDragsterIndex + "]", temp_type);
                                                        PlayerPrefs.SetInt("tire_condition[" + MyClass + "][" + MyDragsterIndex + "]", 1);
                                                        menudrs.tire_condition = 1f;
                                                        menudrs.t_type = temp_type;
                                                    }
                                                } else {
                                                    if (money >= TLib.tire_cost[temp_type]) {
                                                        money_add = true;
                                                        money_to_add += -TLib.tire_cost[temp_type];
                                                        PlayerPrefs.SetInt("tire_amount[" + temp_type + "]", 0);
                                                        PlayerPrefs.SetInt("tire_type[" + MyClass + "][" + MyDragsterIndex + "]", temp_type);
                                                        PlayerPrefs.SetInt("tire_condition[" + MyClass + "][" + MyDragsterIndex + "]", 1);
                                                        menudrs.tire_condition = 1f;
                                                        menudrs.t_type = temp_type;
                                                    } else {
                                                        audio.PlayOneShot(click);
                                                    }
                                                }
                                            } else {
                                                // Choosing the current type while the tires are
                                                // worn: a spare is used if there is one, otherwise
                                                // new tires are bought and fitted. For example, type
                                                // 1 at condition 0.4 with tire_amount[1] = 2 leaves
                                                // 1 spare and sets condition 1.
                                                if (menudrs.tire_condition < 1) {
                                                    if (tire_amount[temp_type] < 1) {
                                                        if (money >= TLib.tire_cost[temp_type]) {
                                                            money_add = true;
                                                            money_to_add += -TLib.tire_cost[temp_type];
                                                            PlayerPrefs.SetInt("tire_amount[" + temp_type + "]", 0);
                                                            PlayerPrefs.SetInt("tire_type[" + MyClass + "][" + MyDragsterIndex + "]", temp_type);
                                                            PlayerPrefs.SetInt("tire_condition[" + MyClass + "][" + MyDragsterIndex + "]", 1);
                                                            menudrs.tire_condition = 1f;
                                                        } else {
                                                            audio.PlayOneShot(click);
                                                        }
                                                    } else {
                                                        tire_amount[temp_type]--;
                                                        PlayerPrefs.SetInt("tire_amount[" + temp_type + "]", tire_amount[temp_type]);
                                                        PlayerPrefs.SetInt("tire_type[" + MyClass + "][" + MyDragsterIndex + "]", temp_type);
                                                        PlayerPrefs.SetInt("tire_condition[" + MyClass + "][" + MyDragsterIndex + "]", 1);
                                                        menudrs.tire_condition = 1f;
                                                    }
                                                } else {
                                                    // Choosing the current type while the tires are
                                                    // fresh buys a spare: the stock goes up by one and
                                                    // nothing is fitted.
                                                    if (money >= TLib.tire_cost[temp_type]) {
                                                        money_add = true;
                                                        money_to_add += -TLib.tire_cost[temp_type];

                                                        tire_amount[temp_type]++;
                                                        PlayerPrefs.SetInt("tire_amount[" + temp_type + "]", tire_amount[temp_type]);
                                                        PlayerPrefs.SetInt("tire_type[" + MyClass + "][" + MyDragsterIndex + "]", temp_type);
                                                    } else {
                                                        audio.PlayOneShot(click);
                                                    }
                                                }

                                            }
                                            // The list is rebuilt so each cost label shows the new
                                            // spare count, and the tire category icon is reloaded
                                            // from t_type.
                                            EnableShopTires();
                                            p_type[1].texture = Resources.Load("Texture/Parts/" + TLib.tire_texture_string[menudrs.t_type]) as Texture;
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
    /// Rebuilds the menu car with SetDragster(2), places it at a fixed shop position with no
    /// velocity, and turns it by shop_rotation. Transform.Rotate turns relative to the current
    /// rotation. pos and ang_pos are then read back from the transform, so the stored state matches
    /// the object before the wheels are updated.
    /// </summary>
    void UpdateShopDragster() {
        menudrs.SetDragster(2);

        menudrs.pos = new Vector3(5.83f, 0f, 0.68f);
        menudrs.center = 0f;

        menudrs.Velocity = new Vector3(0f, 0f, 0f);
        menudrs.ang_pos.y = shop_rotation;


        menudrs.DragsterObject.transform.position = menudrs.pos;
        menudrs.DragsterObject.transform.Rotate(new Vector3(0f, shop_rotation, 0f));
        menudrs.pos = menudrs.DragsterObject.transform.position;
        menudrs.ang_pos = menudrs.DragsterObject.transform.rotation.eulerAngles;
        menudrs.updateWheels();
    }
    /// <summary>
    /// Shows the three tire slots and sets showing_tires, which the tap handler checks. Each cost
    /// label is "$price(spares)"; for example, a price of 200 with 3 spares reads "$200(3)".
    /// </summary>
    void EnableShopTires() {
        showing_tires = true;
        for (int i = 0; i < 3; i++) {
            tire_bg[i].enabled = true;
            tire_img[i].enabled = true;
            tire_name[i].enabled = true;
            tire_cost[i].enabled = true;
            tire_cost[i].text = "$" + TLib.tire_cost[i] + "(" + tire_amount[i] + ")";
        }
    }
    /// <summary>
    /// Hides the three tire slots and clears showing_tires, so list taps stop being read as tire
    /// choices.
    /// </summary>
    void DisableShopTires() {
        showing_tires = false;
        for (int i = 0; i < 3; i++) {
            tire_bg[i].enabled = false;
            tire_img[i].enabled = false;
            tire_name[i].enabled = false;
            tire_cost[i].enabled = false;
        }
    }
    /// <summary>
    /// Shows slots 0 to 2 every time, and slot 3 only when the class's jet_option is 1; otherwise
    /// slot 3 is hidden. The label reads "equipped" for an owned motor that matches motor_type,
    /// "load it" for an owned motor that doesn't match, and the price for an unowned one. Since
    /// motor_type defaults to -1, no motor shows "equipped" before one has been chosen.
    /// </summary>
    void EnableShopEngines() {
        showing_engines = true;

        for (int i = 0; i < 4; i++) {
            if (i < 3 || DLib.jet_option[menudrs.DragsterClass] == 1) {
                engine_bg[i].enabled = true;
                engine_img[i].enabled = true;
                engine_name[i].enabled = true;
                engine_cost[i].enabled = true;
                if (PlayerPrefs.GetInt("motor_bought[" + MyClass + "][" + MyDragsterIndex + "][" + i + "]", 0) == 1) {
                    if (PlayerPrefs.GetInt("motor_type[" + MyClass + "][" + MyDragsterIndex + "]", -1) == i) {
                        engine_cost[i].text = "equipped";
                    } else {
                        engine_cost[i].text = "load it";
                    }
                } else {
                    engine_cost[i].text = "$" + MLib.motor_cost[i];
                }
            } else {
                engine_bg[i].enabled = false;
                engine_img[i].enabled = false;
                engine_name[i].enabled = false;
                engine_cost[i].enabled = false;
            }
        }
    }
    /// <summary>
    /// Hides all four engine slots and clears showing_engines.
    /// </summary>
    void DisableShopEngines() {
        showing_engines = false;
        for (int i = 0; i < 4; i++) {
            engine_bg[i].enabled = false;
            engine_img[i].enabled = false;
            engine_name[i].enabled = false;
            engine_cost[i].enabled = false;
        }
    }
    /// <summary>
    /// Sets shop_level to s, the category to show, where -1 means the category grid. Inside a
    /// category the third menu label is "OK", and on the grid it is "SEASON". Only s decides what
    /// is shown.
    /// </summary>
    void NavigateShop(int l, int s) {
        shop_level = s;
        if (s > -1) {
            SetMenuButtons(current_menu_string[0], string.Empty, "OK");
        } else {
            SetMenuButtons(current_menu_string[0], string.Empty, "SEASON");
        }
        if (s > -1) {
            // Loads each of the four parts of category s from the PLib tables indexed [s][i]. A
            // part with part_bought == 1 shows "equipped" and any other shows its price. The
            // damage banner is hidden while a category is open.
            for (int i = 0; i < 4; i++) {
                p_img[i].enabled = true;
                part_selected_bg[i].enabled = true;
                part_selected_name[i].enabled = true;
                part_selected_cost[i].enabled = true;
                part_selected_bg[i].texture = Resources.Load("Texture/Parts/" + PLib.p_bg_string[s][i]) as Texture;
                p_img[i].texture = Resources.Load("Texture/Parts/" + PLib.p_bg_type[s][i]) as Texture;
                part_selected_name[i].text = PLib.p_name_string[s][i];
                if (menudrs.part_bought[s][i] == 1) {
                    part_selected_cost[i].text = "equipped" + "";
                } else {
                    part_selected_cost[i].text = "$" + PLib.p_cost_amt[s][i];
                }

            }
            if (menudrs.is_damage) {
                damage_bg.enabled = false;
                damage_type.enabled = false;
                damage_cost.enabled = false;
                damage_text.enabled = false;
            }
        } else {
            // On the grid the part detail is hidden and the category icons are shown. Each
            // category's row of PartButtons marks owned parts bright green and the rest dark
            // green.
            for (int j = 0; j < 4; j++) {
                p_img[j].enabled = false;
                part_selected_bg[j].enabled = false;
                part_selected_name[j].enabled = false;
                part_selected_cost[j].enabled = false;
                p_type[j].enabled = true;
                for (int k = 0; k < 4; k++) {
                    PartButtons[j][k].enabled = true;
                    if (menudrs.part_bought[j][k] == 1) {
                        PartButtons[j][k].color = new Color(0, 1f, 0.292f);
                    } else {
                        PartButtons[j][k].color = new Color(0, 0.34f, 0.1f);
                    }
                }
                p_img[j].enabled = false;
            }
            for (int j = 0; j < 4; j++) {
                p_bg[j].texture = Resources.Load("Texture/Parts/" + PLib.p_cat_bg_string[j]) as Texture;
                p_type[j].texture = Resources.Load("Texture/Parts/" + PLib.p_cat_type[j]) as Texture;
                p_name[j].text = PLib.p_cat_name[j];
                p_cost[j].text = string.Empty;
            }
            // The damage banner comes back on the grid with the current repair cost, because the
            // repair button works only there.
            if (menudrs.is_damage) {
                damage_bg.enabled = true;
                damage_type.enabled = true;
                damage_cost.enabled = true;
                damage_text.enabled = true;
                damage_cost.text = "$" + menudrs.damage_repair_cost;
            }
        }
    }
    /// <summary>
    /// Plays a blip on every released touch. While the bracket is hidden after a race, each tap
    /// advances one step: close the payout popup, show the standings, then go to the season screen,
    /// or at season end show the season-over screen and, on the next tap, start a new season.
    /// </summary>
    void DoTouchScreen_Bracket() {
        if (Input.touchCount > 0) {
            for (int i = 0; i < Input.touchCount; i++) {
                CurrentTouch = Input.GetTouch(i);
                if (CurrentTouch.phase.Equals(TouchPhase.Ended)) {
                    audio.PlayOneShot(blip);
                    if (!show_bracket) {
                        if (race_over) {
                            if (payout_popup_on) {
                                payout_popup_on = false;
                                // Sets load_first_bracket when the payout popup closes.
                                load_first_bracket = true;
                                DisablePayout();
                            } else if (!showing_season_standings) {
                                showing_season_standings = true;
                                SetStandingsLeaders(1);
                            } else if (!season_over) {
                                ChangeState(state, GAME_SEASON);
                            } else if (!showing_season_over) {
                                showing_season_over = true;
                                DisableBracket();
                                DisableStandings();
                                SetSeasonEndInfo();
                                EnableSeasonOver();
                                // The sponsor payout widgets are shown only when the player has a
                                // sponsor (sponsor_level > -1).
                                if (sponsor_level > -1) {
                                    sponsor_payout_img.enabled = true;
                                    sponsor_payout_text.enabled = true;
                                    sponsor_payout_text_bg.enabled = true;
                                    sponsor_payout_img.texture = Resources.Load("Texture/sponsors/" + sponsor_icon_string[sponsor_level]) as Texture;
                                    sponsor_payout_text.text = "SPONSOR PAYS $" + sponsor_tournament_pay[sponsor_level];
                                    sponsor_payout_text_bg.text = "SPONSOR PAYS $" + sponsor_tournament_pay[sponsor_level];
                                } else {
                                    sponsor_payout_img.enabled = false;
                                    sponsor_payout_text.enabled = false;
                                    sponsor_payout_text_bg.enabled = false;
                                }
                            // Pays out once, on the tap that opens the season-over screen. Later
                            // taps take the other branch because showing_season_over is now set.
                            // For example, 1200 in winnings plus 300 in sponsor pay adds 1500 to
                            // money_to_add, and season_winnings is reset to 0.
                            if (sponsor_level > -1) {
                                season_winnings += sponsor_tournament_pay[sponsor_level];
                            }
                            if (season_winnings > 0) {
                                money_add = true;
                                money_to_add += season_winnings;
                                season_winnings = 0;
                            }
                            } else { 
                                // Clears the season-over flag, resets the season and starts a new
                                // one. A sponsor tease is shown in preference to the sponsor
                                // plate.
                                showing_season_over = false;
                                ResetSeason();
                                NewSeason();
                                if (show_sponsors_are_interested) {
                                    sponsor_tease_go.SetActive(true);
                                } else if (show_sponsor_achieved) {
                                    sponsor_plate_go.SetActive(true);
                                }
                                ChangeState(state, GAME_MAIN);
                            }
                        } else {
                            // Before the race is over, only the bottom-right button (bottom 15%
                            // height, right 20% width) responds. The first tap shows the standings
                            // and the next one goes to the season screen.
                            if (CurrentTouch.position.y < Screen.height * 0.15) {
                                if (CurrentTouch.position.x > Screen.width * 0.8f) {
                                    if (!showing_season_standings) {
                                        showing_season_standings = true;
                                        SetStandingsLeaders(1);
                                    } else {
                                        ChangeState(state, GAME_SEASON);
                                    }
                                }
                            }
                        }
                    } else {
                        // With the bracket shown, the bottom 10% band holds two buttons. The left
                        // third goes to the pit and the right third starts the heat, calling
                        // GoToHeat before switching to GAME_PLAY. The middle third does nothing.
                        if (CurrentTouch.position.y < Screen.height * 0.1f) {
                            if (CurrentTouch.position.x < Screen.width * .33f) {
                                ChangeState(state, GAME_PIT);
                            } else if (CurrentTouch.position.x > Screen.width * .66f) {
                                audio.PlayOneShot(blip);
                               
                                GoToHeat();
                                ChangeState(state, GAME_PLAY);
                            }
                        }
                    }
                } else if (CurrentTouch.phase.Equals(TouchPhase.Moved)) {
                    if (show_bracket) {
                        BracketScroll(CurrentTouch.position.x - last_tch.x);
                        last_tch = CurrentTouch.position;
                    }
                } else {
                    // Every other phase (Began, Stationary, Canceled) resets the reference point,
                    // so a new drag starts from where the finger is and doesn't jump by the
                    // distance from the previous touch.
                    last_tch = CurrentTouch.position;
                }
            }
        }
    }
    /// <summary>
    /// Subscribes to the interstitial display and dismiss events each time Unity enables the
    /// component; OnDisable removes the same handlers.
    /// </summary>
    void OnEnable() {
        ChartboostSDK.Chartboost.didDisplayInterstitial += didDisplayInterstitial;
        ChartboostSDK.Chartboost.didDismissInterstitial += didDismissInterstitial;

    }
    void OnDisable() {
        ChartboostSDK.Chartboost.didDisplayInterstitial -= didDisplayInterstitial;
        ChartboostSDK.Chartboost.didDismissInterstitial -= didDismissInterstitial;
    }
    /// <summary>
    /// Marks an ad as showing and sets Time.timeScale to 0, which freezes time-scaled movement and
    /// timers under the ad. The handler then removes itself, so it runs once per subscription;
    /// OnEnable adds it again.
    /// </summary>
    void didDisplayInterstitial(CBLocation location) {
        showing_an_ad = true;
        Time.timeScale = 0f;
        ChartboostSDK.Chartboost.didDisplayInterstitial -= didDisplayInterstitial;


    }
    /// <summary>
    /// Restores normal time and removes itself in the same way. showing_an_ad is not cleared here.
    /// </summary>
    void didDismissInterstitial(CBLocation location) {
        Time.timeScale = 1f;
        ChartboostSDK.Chartboost.didDismissInterstitial -= didDismissInterstitial;


    }
}
