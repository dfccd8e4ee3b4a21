/*
 * Drives the main orthographic camera of a tile map and routes taps on the map to game pages and
 * unit actions. In Map mode, the gesture callbacks registered by Generate move a target position,
 * Camerapos, and a target zoom, size. LateUpdate eases the camera toward these targets, clamps the
 * position to the bounds, and keeps the view drifting with decaying inertia after a finger lifts.
 * Update turns a short tap that began away from the UI into a 2D raycast, then opens or closes the
 * map, city, unit or menu pages, or starts MobileAttack coroutines, depending on the tapped tile's
 * type. In Policy mode, horizontal swipes step Currentlocation and move two Content panels, while
 * the Novice coroutines script tutorial pans by writing Camerapos.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TinyTeam.UI;
using UnityEngine;
using UnityEngine.EventSystems;
/// <summary>
/// Other scripts reach this component through the static Instance, so a second active controller
/// would replace the first one on its Awake.
/// </summary>
public class CameraController : MonoBehaviour
{

    public static CameraController Instance;

    /// <summary>
    /// World-space bounds for Camerapos. LateUpdate clamps x to [minx, maxx] and y to [miny, maxy]
    /// before applying the position, and any position at or past a bound also caps and reverses the
    /// inertia.
    /// </summary>
    public float minx = -10;
    public float maxx = 10;

    /// <summary>
    /// Has no initializer, so the lower y bound is 0 unless it is set in the inspector.
    /// </summary>
    public float miny ;
    public float maxy = 10;

    /// <summary>
    /// Target orthographic size. The camera eases toward it, and the pinch and stretch callbacks
    /// keep it within [minZoom, maxZoom].
    /// </summary>
    public float size=8;
    /// <summary>
    /// SmoothDamp time used for zoom easing. At 0.03 s the camera reaches the target size within a
    /// few frames.
    /// </summary>
    private float smooth = 0.03f;
    public float minZoom=4;
    public float maxZoom=8;

    /// <summary>
    /// Size change applied per pinch or stretch callback. Generate overrides it to 0.25.
    /// </summary>
    public float zoomCoeff = 0.1f;
    /// <summary>
    /// Converts gesture deltas into world units. LateUpdate recomputes it as 0.003 * size / 4, so
    /// size 8 gives 0.006 and size 4 gives 0.003, and a drag covers more of the world when zoomed
    /// out.
    /// </summary>
    public float mobileCoeff = 0.006f;
    /// <summary>
    /// Last pan delta. After the finger lifts, LateUpdate reuses it as the inertia velocity and
    /// decays it toward zero.
    /// </summary>
    public Vector2 deltaDirection ;
    /// <summary>
    /// Target camera position. It is copied to the transform only in LateUpdate or ToPos, so the
    /// tutorial coroutines move the view by writing this field.
    /// </summary>
    public Vector3 Camerapos = new Vector3(0,5,-10);
    public GameData.CameraMoves CameraMoves = GameData.CameraMoves.No;
    /// <summary>
    /// Set when a single touch ends. While it is true, LateUpdate keeps sliding Camerapos by the
    /// decaying deltaDirection.
    /// </summary>
    public bool panning;
    /// <summary>
    /// Fraction of deltaDirection removed per frame during inertia.
    /// </summary>
    public float speed=0.05f;
    /// <summary>
    /// Index of the page shown by the Content panels. It starts at -1, and swipes move it only
    /// within 0..2.
    /// </summary>
    public int Currentlocation = -1;
    private float panX;
    private float panY;
    
    private float pinchedSize;
    
    private float stretchedSize;

    /// <summary>
    /// Object of the current selection. Update compares it with each tapped object to decide
    /// between switching pages and toggling them.
    /// </summary>
    public GameObject Selected;

    /// <summary>
    /// Stage of repeated taps on the same unit. The stages cycle Unit, IsUnit, Quit, then back to
    /// Unit.
    /// </summary>
    public GameData.Stratification stratification;

    

    /// <summary>
    /// Both panels must be assigned before a Policy-mode swipe, because Right and Left dereference
    /// both elements.
    /// </summary>
    public Content [] Content =new Content[2] ;

    /// <summary>
    /// Swipes change Currentlocation only while this is true.
    /// </summary>
    public bool SlideUP = true;
    /// <summary>
    /// SmoothDamp velocity state, shared by both easing calls in LateUpdate.
    /// </summary>
    private float velocity;
    public int Player;

    /// <summary>
    /// Set true only when a touch begins where the EventSystem raycast hits nothing, and cleared
    /// once the touch moves. A tap selects something only while it is true.
    /// </summary>
    public bool isUI;
    /// <summary>
    /// While true, Update skips all tap selection.
    /// </summary>
    public bool UseMode;
    /// <summary>
    /// Flag read by the delayed tutorial coroutines after their wait, so a page is shown or skipped
    /// depending on its value at that moment.
    /// </summary>
    public bool Wait1;
    /// <summary>
    /// Registers the singleton before any Start or Update can read Instance.
    /// </summary>
    void Awake() {
        Instance = this;
    }

    /// <summary>
    /// Switches to Map mode and registers the pan, pinch, stretch and swipe callbacks. None of the
    /// gesture handling below runs until this is called.
    /// </summary>
    internal void Generate() {
        zoomCoeff = 0.25f;
        CameraMoves = GameData.CameraMoves.Map;
        SimpleGesture.While1FingerPanning(CallbackFingerPann);
        SimpleGesture.WhilePinching(CallbackPinching);
        SimpleGesture.WhileStretching(CallbackStretching);
        SimpleGesture.On4AxisSwipeRight(Right);
        SimpleGesture.On4AxisSwipeLeft(Left);
    }
    /// <summary>
    /// Drags Camerapos opposite to the finger's movement. For example, a delta of (100, 0) at
    /// mobileCoeff 0.006 shifts x by -0.6. The move happens only while the first touch is beginning
    /// or moving and not over a UI element, and the delta is kept for inertia.
    /// </summary>
    public void CallbackFingerPann(GestureInfoPan pan) {
        switch (CameraMoves) {
            case GameData.CameraMoves.Map:
                if(Input.touchCount>0) {
                    if(Input.GetTouch(0).phase == TouchPhase.Began || Input.GetTouch(0).phase == TouchPhase.Moved) {
                        if (!EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId)) {
                            panX = (Camerapos.x - (pan.deltaDirection.x * mobileCoeff));
                            panY = (Camerapos.y - (pan.deltaDirection.y * mobileCoeff));
                            Camerapos = new Vector3(panX, panY, Camerapos.z);
                            deltaDirection = pan.deltaDirection;
                        }
                    }
                }
                
                break;
        }
    }

    /// <summary>
    /// Each pinch callback enlarges the target size by zoomCoeff, zooming out, and caps it at
    /// maxZoom; the zoom argument is not read. With zoomCoeff 0.25, a size of 7.9 would become 8.15
    /// and is stored as 8.
    /// </summary>
    public void CallbackPinching(GestureInfoZoom zoom) {
        switch (CameraMoves) {
            case GameData.CameraMoves.Map:
                pinchedSize = size + 1 * zoomCoeff;
                if(pinchedSize< maxZoom) {
                    size = pinchedSize;
                } else {
                    size = maxZoom;
                }
                break;
        }
    }
    /// <summary>
    /// Each stretch callback shrinks the target size by zoomCoeff, zooming in, and floors it at
    /// minZoom. For example, 4.1 - 0.25 = 3.85 is stored as 4.
    /// </summary>
    public void CallbackStretching(GestureInfoZoom zoom) {
        switch (CameraMoves)  {
            case GameData.CameraMoves.Map:
                stretchedSize = size - 1 * zoomCoeff;
                if (stretchedSize >= minZoom){
                    size = stretchedSize;
                } else {
                    size = minZoom;
                }
                break;
        }
    }
    /// <summary>
    /// Late update
    /// </summary>
    void LateUpdate() {
        // Runs after Update and the gesture callbacks, so this frame's pan and zoom targets are
        // already set.
        switch (CameraMoves) {
            case GameData.CameraMoves.Map:
                // Eases the camera's size toward the target size. The ref velocity carries
                // smoothing state between frames.
                Camera.main.orthographicSize = Mathf.SmoothDamp(Camera.main.orthographicSize, size, ref velocity, smooth);
                mobileCoeff = 0.003f * (size / 4);
                // The position is applied only when the eased size exactly equals the target, so
                // while a zoom is still settling, Camerapos is neither clamped nor copied to the
                // transform.
                if (size == Camera.main.orthographicSize) {
                    // Skips applying the position while two or more fingers are down, unless
                    // inertia is running.
                    if (Input.touchCount == 1 || panning || Input.touchCount == 0) {
                        if (Camerapos.x <= minx) {
                            Camerapos = new Vector3(minx, Camerapos.y, Camerapos.z);
                        }
                        if (Camerapos.x >= maxx) {
                            Camerapos = new Vector3(maxx, Camerapos.y, Camerapos.z);
                        }
                        if (Camerapos.y <= miny) {
                            Camerapos = new Vector3(Camerapos.x, miny, Camerapos.z);
                        }
                        if (Camerapos.y >= maxy) {
                            Camerapos = new Vector3(Camerapos.x, maxy, Camerapos.z);
                        }
                        // Camerapos is written back clamped, so later pans and inertia start from
                        // inside the bounds.
                        transform.position = Camerapos;
                    }
                }
                // Advances the easing a second time in the same frame with the same velocity, and
                // refreshes mobileCoeff from size again.
                Camera.main.orthographicSize = Mathf.SmoothDamp(Camera.main.orthographicSize, size, ref velocity, smooth);
                mobileCoeff = 0.003f * (size / 4);
                // A single finger lifting starts inertia, using the last deltaDirection stored by
                // the pan callback.
                if (Input.touchCount == 1) {
                    if(Input.GetTouch(0).phase == TouchPhase.Ended) {
                        panning = true;
                    }
                }
                if(panning && deltaDirection != Vector2.zero) {
                    // Each frame removes the speed fraction of the velocity. With speed 0.05, a
                    // delta of 100 becomes 95, then 90.25, and so on, and Camerapos drifts by the
                    // remaining delta times mobileCoeff.
                    deltaDirection = Vector2.Lerp(deltaDirection, Vector2.zero, speed);
                    Camerapos = new Vector3(Camerapos.x - (deltaDirection.x * mobileCoeff), Camerapos.y - (deltaDirection.y * mobileCoeff), Camerapos.z);

                    // At or past any bound, each axis whose magnitude exceeds 10 is replaced by 10
                    // with the opposite sign. For example, x = 40 becomes -10, so the drift
                    // reverses away from the edge at reduced speed.
                    if(Camerapos.x <= minx || Camerapos.x >= maxx || Camerapos.y >= maxy || Camerapos.y <= miny) {
                        
                        if(Mathf.Abs(deltaDirection.x) > 10) {
                            if (deltaDirection.x <0) {
                                deltaDirection = new Vector2(10, deltaDirection.y);
                            } else {
                                deltaDirection = new Vector2(-10, deltaDirection.y);
                            }
                        }
                        if(Mathf.Abs(deltaDirection.y) > 10) {
                            if (deltaDirection.y < 0) {
                                deltaDirection = new Vector2(deltaDirection.x, 10);
                            } else {
                                deltaDirection = new Vector2(deltaDirection.x, -10);
                            }

                        }
                    }
                    // Inertia ends once both axes fall below 2. A delta of exactly zero also skips
                    // this block through the outer check.
                    if (Mathf.Abs(deltaDirection.x) < 2 && Mathf.Abs(deltaDirection.y) < 2) {
                        panning = false;
                    }
                }
                break;
        }
    }
    /// <summary>
    /// Steps Currentlocation down, never below 0, and re-sends the index to both panels. The panels
    /// are refreshed even when no step was taken, such as at 0 or -1.
    /// </summary>
    public void Right(GestureInfoSwipe swipe) {
        if(CameraMoves == GameData.CameraMoves.Policy) {
            if(SlideUP) {
                if(Currentlocation == 1 || Currentlocation == 2) {
                    Currentlocation--;
                }
                Content[0].GoPOS(Currentlocation);
                Content[1].GoPOS(Currentlocation);
                Content[1].Button(Currentlocation);
            }
        }
    }

    /// <summary>
    /// Steps Currentlocation up, never past 2. Unlike Right, the panels are refreshed only when the
    /// index changes, so from -1 nothing happens.
    /// </summary>
    public void Left(GestureInfoSwipe swipe) {
        if(CameraMoves == GameData.CameraMoves.Policy) {
            if(SlideUP) {
                if(Currentlocation == 0 || Currentlocation == 1) {
                    Currentlocation++;
                    Content[0].GoPOS(Currentlocation);
                    Content[1].GoPOS(Currentlocation);
                    Content[1].Button(Currentlocation);
                }

            }
        }
    }
        /// <summary>
        /// Restores the position and zoom stored for a player and remembers that player for
        /// SaveCameraPos. The position applies at once, while the size is only a target that
        /// LateUpdate eases toward.
        /// </summary>
        public void ToPos(int player) {
        Camerapos = GameManager.Instance.Completefile.Playeinfo[player].CameraPos;
        transform.position = Camerapos;
        size = GameManager.Instance.Completefile.Playeinfo[player].CameraSize;
        Player = player;
        panning = false;
    }
    /// <summary>
    /// Sets only x and y, keeping z. The new position takes effect in LateUpdate once the zoom has
    /// settled, and stopping inertia keeps the old drift from carrying on past it.
    /// </summary>
    public void setPOS(Vector3 position) {
        Camerapos.y = position.y;
        Camerapos.x = position.x;
        panning=false;
    }
    /// <summary>
    /// Stores the target values, not the camera's current eased ones, into the record of the player
    /// last given to ToPos.
    /// </summary>
    public void SaveCameraPos() {
        GameManager.Instance.Completefile.Playeinfo[Player].CameraPos = Camerapos;
        GameManager.Instance.Completefile.Playeinfo[Player].CameraSize = size;
    }
    /// <summary>
    /// Tracks where each touch began, then, on touch end, resolves a tap into a selection or
    /// action.
    /// </summary>
    void Update() {
        switch (CameraMoves) {
            case GameData.CameraMoves.Map:
                if (Input.touchCount > 0) {
                    if(Input.GetTouch(0).phase == TouchPhase.Began) {
                        // Raycasts the touch start point against every UI raycaster. Any hit marks
                        // the touch as over the UI, and isUI stays false.
                        PointerEventData pointerEventData = new PointerEventData(EventSystem.current);
                        pointerEventData.position = Input.GetTouch(0).position;
                        List<RaycastResult> list = new List<RaycastResult>();
                        EventSystem.current.RaycastAll(pointerEventData, list);
                        if (list.Count == 0) {
                            isUI = true;
                        } else {
                            isUI = false;
                        }
                    }
                }
                break;
        }
        #region
        // This tap handling runs in every camera mode, not only Map. In other modes, isUI keeps
        // whatever value it last had.
        if (!UseMode&&Input.touchCount > 0) {
            if(Input.GetTouch(0).phase == TouchPhase.Moved) {
                isUI = false;
            }
            if (Input.GetTouch(0).phase == TouchPhase.Ended) {
                // Touch.deltaTime is the time since the touch's last recorded change. A tap counts
                // only when that is under 0.5 s and the touch neither began over UI nor moved.
                if (Input.GetTouch(0).deltaTime < 0.5f && isUI) {
                    // A zero-direction 2D raycast from the touch's world point returns the
                    // collider under that point.
                    RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position), Vector2.zero);


                    // A tap on empty space ends Update here.
                    if (!hit)return;
                    Debug.Log(hit.transform.gameObject.name);
                   
                        if (hit.collider != null && hit.transform.gameObject.activeSelf) {
                        
                            // The hit object must carry an enabled PolygonCollider2D or
                            // CircleCollider2D; each && pair binds before the ||. It also needs a
                            // Tile component, which the switch reads.
                            if(hit.transform.GetComponent<PolygonCollider2D>() != null && hit.transform.GetComponent<PolygonCollider2D>().enabled || hit.transform.GetComponent<CircleCollider2D>() != null && hit.transform.GetComponent<CircleCollider2D>().enabled) {
                                Debug.Log(hit.transform.gameObject.GetComponent<Tile>().TileYybe);
                                Debug.Log(hit.transform.gameObject.name);

                                // The tapped tile's type decides the action. Each branch closes
                                // the other pages before showing its own.
                                switch (hit.transform.gameObject.GetComponent<Tile>().TileYybe) {
                                    // Tapping a map tile different from the selected one switches
                                    // the info page to it. Tapping the same tile again closes the
                                    // info page and shows the menu, leaving Selected unchanged.
                                    case GameData.TileYybe.Map:
                                        if (Selected != null && Selected.GetComponent<MapInfo>() != null) {
                                            if (Selected.GetComponent<Tile>().Position != hit.transform.gameObject.GetComponent<Tile>().Position) {
                                                AudioManager.Instance.PlayNewSound("checked", false, false, null, GameData.AudioTybe.Sound);
                                                TTUIPage.ClosePage<UIGameUnitPage>();
                                                TTUIPage.ClosePage<UIGameCityPage>();
                                                TTUIPage.ClosePage<UIGameMenuPage>();

                                                TTUIPage.ShowPage<UIGameMapinfoPage>(hit.transform.gameObject.GetComponent<MapInfo>());

                                                Selected = hit.transform.gameObject;
                                            } else {
                                                TTUIPage.ClosePage<UIGameMapinfoPage>();
                                                TTUIPage.ShowPage<UIGameMenuPage>();
                                            }
                                        } else {
                                            TTUIPage.ClosePage<UIGameMenuPage>();
                                            TTUIPage.ClosePage<UIGameCityPage>();
                                            TTUIPage.ClosePage<UIGameUnitPage>();
                                            Selected = hit.transform.gameObject;

                                            AudioManager.Instance.PlayNewSound("checked", false, false, null, GameData.AudioTybe.Sound);
                                            TTUIPage.ShowPage<UIGameMapinfoPage>(hit.transform.gameObject.GetComponent<MapInfo>());
                                        }
                                        break;
                                    // Cities are compared by info.id, not by object. A second tap
                                    // on the same city closes its page and returns to the menu,
                                    // and the riot sound plays whenever a rioting city's page
                                    // opens.
                                    case GameData.TileYybe.City:
                                        if (Selected != null && Selected.GetComponent<CityInfo>() != null) {
                                            if (Selected.GetComponent<CityInfo>().info.id != hit.transform.gameObject.GetComponent<CityInfo>().info.id) {
                                                Debug.Log("打开新城堡");
                                                Selected = hit.transform.gameObject;
                                                TTUIPage.ClosePage<UIGameMapinfoPage>();
                                                TTUIPage.ClosePage<UIGameUnitPage>();
                                                TTUIPage.ClosePage<UIGameMenuPage>();
                                                TTUIPage.ShowPage<UIGameCityPage>(hit.transform.gameObject.GetComponent<CityInfo>());
                                                if (hit.transform.gameObject.GetComponent<CityInfo>().info.Riot) {
                                                    AudioManager.Instance.PlayNewSound("riot", false, false, null, GameData.AudioTybe.Sound);
                                                }
                                            } else {
                                                Debug.Log("关闭城堡");
                                                TTUIPage.ClosePage<UIGameCityPage>();
                                                TTUIPage.ShowPage<UIGameMenuPage>();
                                            }
                                        } else {
                                            TTUIPage.ClosePage<UIGameMenuPage>();
                                            TTUIPage.ClosePage<UIGameMapinfoPage>();
                                            TTUIPage.ClosePage<UIGameUnitPage>();
                                            Selected = hit.transform.gameObject;
                                            Debug.Log("打开城堡");
                                            if (hit.transform.gameObject.GetComponent<CityInfo>().info.Riot) {
                                                AudioManager.Instance.PlayNewSound("riot", false, false, null, GameData.AudioTybe.Sound);
                                            }
                                            TTUIPage.ShowPage<UIGameCityPage>(hit.transform.gameObject.GetComponent<CityInfo>());
                                        }
                                        break;
                                    // A first tap on a unit shows its page and sets the Unit
                                    // stage. Further taps on the same unit cycle through the pages
                                    // under that unit's tile, then the unit page again, then the
                                    // menu.
                                    case GameData.TileYybe.Unit:
                                        if (Selected != null && Selected.GetComponent<UnitInfo>() != null) {
                                            Debug.Log(Selected.GetComponent<UnitInfo>().Unit.inteID != hit.transform.gameObject.GetComponent<UnitInfo>().Unit.inteID);
                                            Debug.Log(stratification);
                                            if (Selected.GetComponent<UnitInfo>().Unit.inteID != hit.transform.gameObject.GetComponent<UnitInfo>().Unit.inteID) {
                                                TTUIPage.ClosePage<UIGameMapinfoPage>();
                                                TTUIPage.ClosePage<UIGameCityPage>();
                                                TTUIPage.ClosePage<UIGameMenuPage>();
                                                AudioManager.Instance.PlayNewSound("checked", false, false, null, GameData.AudioTybe.Sound);
                                                TTUIPage.ShowPage<UIGameUnitPage>(hit.transform.gameObject.GetComponent<UnitInfo>());
                                                Selected = hit.transform.gameObject;
                                                stratification = GameData.Stratification.Unit;
                                            } else {
                                                // Position of the unit's tile, used to find what
                                                // lies underneath it.
                                                Vector3 selectedPosition = Selected.GetComponent<Tile>().Position;

                                                switch (stratification) {
                                                    case GameData.Stratification.Unit:

                                                        bool isCity = false;
                                                        CityInfo cityInfo = null;
                                                        // Scans every city tile for the unit's position. If
                                                        // several match, the last one wins.
                                                        foreach (Tile cityTile in MapGenerator.Instance.GridMap.City) {
                                                            if(selectedPosition == cityTile.Position) {
                                                                isCity = true;
                                                                cityInfo = cityTile.GetComponent<CityInfo>();
                                                            }
                                                        }
                                                        if (!isCity) {

                                                            TTUIPage.ClosePage<UIGameUnitPage>();
                                                            TTUIPage.ClosePage<UIGameMenuPage>();
                                                            AudioManager.Instance.PlayNewSound("checked", false, false, null, GameData.AudioTybe.Sound);
                                                            // The map list is indexed as x * mapSize.x + y. For
                                                            // example, a position of (3, 5) with mapSize.x = 10
                                                            // reads element 35.
                                                            TTUIPage.ShowPage<UIGameMapinfoPage>(MapGenerator.Instance.GridMap.Map[(int)(selectedPosition.x * MapGenerator.Instance.GridMap.mapSize.x) + (int)selectedPosition.y].GetComponent<MapInfo>());
                                                            Selected = hit.transform.gameObject;
                                                            stratification = GameData.Stratification.IsUnit;
                                                        } else {
                                                            TTUIPage.ClosePage<UIGameUnitPage>();
                                                            TTUIPage.ClosePage<UIGameMenuPage>();

                                                            if (cityInfo.info.Riot) {
                                                                AudioManager.Instance.PlayNewSound("riot", false, false, null, GameData.AudioTybe.Sound);
                                                            }
                                                            TTUIPage.ShowPage<UIGameCityPage>(cityInfo);
                                                            Selected = hit.transform.gameObject;
                                                            stratification = GameData.Stratification.IsUnit;

                                                        }

                                                        break;
                                                    // Third tap on the same unit: the unit page again.
                                                    // The next stage closes it.
                                                    case GameData.Stratification.IsUnit:
                                                        TTUIPage.ClosePage<UIGameMapinfoPage>();
                                                        TTUIPage.ClosePage<UIGameCityPage>();
                                                        TTUIPage.ClosePage<UIGameMenuPage>();
                                                        AudioManager.Instance.PlayNewSound("checked", false, false, null, GameData.AudioTybe.Sound);
                                                        TTUIPage.ShowPage<UIGameUnitPage>(hit.transform.gameObject.GetComponent<UnitInfo>());
                                                        stratification = GameData.Stratification.Quit;
                                                        break;
                                                    // Fourth tap: back to the menu, and the cycle
                                                    // restarts at Unit.
                                                    case GameData.Stratification.Quit:
                                                        TTUIPage.ClosePage<UIGameUnitPage>();
                                                        TTUIPage.ShowPage<UIGameMenuPage>();
                                                        stratification = GameData.Stratification.Unit;
                                                        break;
                                                }
                                            }
                                        } else {
                                            // Selecting a unit when the previous selection was not
                                            // a unit always resets the tap cycle.
                                            stratification = GameData.Stratification.Unit;
                                            TTUIPage.ClosePage<UIGameMenuPage>();
                                            TTUIPage.ClosePage<UIGameMapinfoPage>();
                                            TTUIPage.ClosePage<UIGameCityPage>();
                                            AudioManager.Instance.PlayNewSound("checked", false, false, null, GameData.AudioTybe.Sound);
                                            TTUIPage.ShowPage<UIGameUnitPage>(hit.transform.gameObject.GetComponent<UnitInfo>());
                                            Selected = hit.transform.gameObject;
                                        }

                                        break;
                                    // Before acting, Selected is forced to the unit at the
                                    // player's current position. The tapped marker's AttackInfo
                                    // type then picks the MobileAttack coroutine, with the
                                    // marker's tile as the target.
                                    case GameData.TileYybe.Attack:
                                        if (Selected == null) {
                                            Selected = MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(MapGenerator.Instance.player.player_pos)].gameObject;
                                        } else if (Selected != MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(MapGenerator.Instance.player.player_pos)].gameObject) {
                                            Selected = MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(MapGenerator.Instance.player.player_pos)].gameObject;
                                        }
                                        // Acts only if the forced selection is a unit standing
                                        // exactly on player_pos.
                                        if (Selected.GetComponent<UnitInfo>() != null && Selected.GetComponent<Tile>().Position == MapGenerator.Instance.player.player_pos) {
                                            switch (hit.transform.gameObject.GetComponent<AttackInfo>().AttackInfoTyle) {
                                                case GameData.AttackInfoTyle.Action:
                                                    // Action markers with Send set use GoSend; the rest
                                                    // use GoPos.
                                                    if(!hit.transform.gameObject.GetComponent<AttackInfo>().Send) {
                                                        StartCoroutine(MobileAttack.instance.GoPos(hit.transform.gameObject.GetComponent<Tile>().Position, Selected.GetComponent<Tile>(), hit.transform.gameObject.GetComponent<AttackInfo>().mobile));
                                                    }else
                                                    {
                                                        StartCoroutine(MobileAttack.instance.GoSend(hit.transform.gameObject.GetComponent<Tile>().Position, Selected.GetComponent<Tile>(), hit.transform.gameObject.GetComponent<AttackInfo>().mobile));
                                                    }
                                                    break;
                                                case GameData.AttackInfoTyle.Attack:
                                                    StartCoroutine(MobileAttack.instance.GoAttack(hit.transform.gameObject.GetComponent<Tile>().Position, Selected.GetComponent<Tile>(), hit.transform.gameObject.GetComponent<AttackInfo>().AttackPos, hit.transform.gameObject.GetComponent<AttackInfo>().AttackPosmobile));
                                                    break;
                                                case GameData.AttackInfoTyle.Occupied:
                                                    StartCoroutine(MobileAttack.instance.GoOccupation(hit.transform.gameObject.GetComponent<Tile>().Position, Selected.GetComponent<Tile>(), hit.transform.gameObject.GetComponent<AttackInfo>().mobile));
                                                    break;
                                            }
                                        }
                                        break;
                                    // Selects the unit on the bubble's tile, then hands the bubble
                                    // to MobileAttack.Occupied.
                                    case GameData.TileYybe.Bubble:
                                        Selected = MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(hit.transform.gameObject.GetComponent<BubbleInfo>().Tile.Position)].gameObject;
                                        MobileAttack.instance.Occupied(hit.transform.gameObject.GetComponent<BubbleInfo>());
                                        break;
                                }
                            }
                        }
                    }
                }
            }
        #endregion

    }

    /// <summary>
    /// Tutorial step: starts the pan to the gold mine and, for each vision tile at (2, 7, 0),
    /// starts an occupation from Selected. Selected must already hold a Tile.
    /// </summary>
    public void ClickOccupied() {
        NoviceStep(1);
        for (int i = 0; i < MapGenerator.Instance.GridMap.Vision.Count; i++) {
            if (MapGenerator.Instance.GridMap.Vision[i].Position == new Vector3(2,7, 0)) {
                StartCoroutine(MobileAttack.instance.GoOccupation(new Vector3(2, 7, 0), Selected.GetComponent<Tile>(), MapGenerator.Instance.GridMap.Vision[i].GetComponent<AttackInfo>().mobile));

            }
        }
        
    }



    /// <summary>
    /// Maps tutorial step numbers 1 to 5 to their coroutines. Any other number does nothing.
    /// </summary>
    public void NoviceStep(int step) {
        switch(step) {
            case 1:
                StartCoroutine(panToGoldMine());
                break;
            case 2:
                StartCoroutine(panToCity());
                break;
            case 3:
                StartCoroutine(moveTowardEnemy());
                break;
            case 4:
                StartCoroutine(panBackToWarrior());
                break;
            case 5:
                StartCoroutine(attackEnemy());
                break;

        }
    }
    public void Introduce() {
        StartCoroutine(introduce());
    }
    /// <summary>
    /// After 1 s, swaps the novice page for the introduce page. After 2 more seconds, if Wait1 is
    /// still false, shows that page again, passing false.
    /// </summary>
    IEnumerator introduce() {
        
        yield return new WaitForSeconds(1f);
        TTUIPage.ClosePage<UINovicePage>();
        TTUIPage.ShowPage<UINoviceIntroducePage>();
        yield return new WaitForSeconds(2f);
        if (!Wait1) {
            TTUIPage.ShowPage<UINoviceIntroducePage>(Wait1);
        }
    }
    /// <summary>
    /// MoveTowards moves 0.1 per frame and lands exactly on the target, so the loop ends. For
    /// example, from (0, 5, -10) to (-5, 5, -10) takes 50 frames. The view follows only through
    /// LateUpdate in Map mode.
    /// </summary>
    IEnumerator panToGoldMine() {
        yield return new WaitForSeconds(0.5f);
        while (Camerapos != new Vector3(-5,5,-10)) {
            
            Instance.Camerapos = Vector3.MoveTowards(Instance.Camerapos, new Vector3(-5, 5, -10), 0.1f);
            yield return new WaitForEndOfFrame();
        }
    }
    /// <summary>
    /// Same pan as panToGoldMine, to (-7, 5, -10) and without the initial half-second delay.
    /// </summary>
    IEnumerator panToCity() {
        yield return new WaitForSeconds(0f);
        while (Camerapos != new Vector3(-7, 5, -10)) {
            Instance.Camerapos = Vector3.MoveTowards(Instance.Camerapos, new Vector3(-7, 5, -10), 0.1f);
            yield return new WaitForEndOfFrame();
        }
    }
    /// <summary>
    /// Starts the move from Selected to the vision tile at (3, 6, 0), waits 0.8 s, pans to (-3, 5,
    /// -10), then shows action page 1.
    /// </summary>
    IEnumerator moveTowardEnemy() {
        for (int i = 0; i < MapGenerator.Instance.GridMap.Vision.Count; i++) {
            if (MapGenerator.Instance.GridMap.Vision[i].Position == new Vector3(3, 6, 0)) {
                StartCoroutine(MobileAttack.instance.GoPos(new Vector3(3, 6, 0), Selected.GetComponent<Tile>(), MapGenerator.Instance.GridMap.Vision[i].GetComponent<AttackInfo>().mobile));
                
            }
        }
        yield return new WaitForSeconds(0.8f);
        while (Camerapos != new Vector3(-3,5, -10)) {
            Instance.Camerapos = Vector3.MoveTowards(Instance.Camerapos, new Vector3(-3, 5, -10), 0.1f);
            yield return new WaitForEndOfFrame();
        }
        TTUIPage.ShowPage<UINoviceUnoiActionPage>(1);
    }
    /// <summary>
    /// Pans back to (-5, 5, -10), then shows the action page with -1.
    /// </summary>
    IEnumerator panBackToWarrior() {
        while (Camerapos != new Vector3(-5, 5, -10)) {
            Instance.Camerapos = Vector3.MoveTowards(Instance.Camerapos, new Vector3(-5, 5, -10), 0.1f);
            yield return new WaitForEndOfFrame();
        }
        TTUIPage.ShowPage<UINoviceUnoiActionPage>(-1);
    }
    /// <summary>
    /// Starts the attack on the tile at (4, 6, 0) using that tile's AttackInfo data. After 1.5 s it
    /// shows action page 2 and sets Wait1.
    /// </summary>
    IEnumerator attackEnemy() {
        for (int i = 0; i < MapGenerator.Instance.GridMap.Vision.Count; i++) {
            if (MapGenerator.Instance.GridMap.Vision[i].Position == new Vector3(4, 6, 0)) {
                StartCoroutine(MobileAttack.instance.GoAttack(new Vector3(4, 6, 0), Selected.GetComponent<Tile>(), MapGenerator.Instance.GridMap.Vision[i].GetComponent<AttackInfo>().AttackPos, MapGenerator.Instance.GridMap.Vision[i].GetComponent<AttackInfo>().AttackPosmobile));
                
            }
        }
        yield return new WaitForSeconds(1.5f);
        TTUIPage.ShowPage<UINoviceUnoiActionPage>(2);
        Wait1 = true;
        yield return new WaitForSeconds(2f);
        // Page 3 appears only if nothing cleared Wait1 during the 2 s wait.
        if (Wait1) {
            TTUIPage.ShowPage<UINoviceUnoiActionPage>(3);
        }
    }
    public void PolicyEnd() {
        StartCoroutine(policyEnd());
    }
    /// <summary>
    /// Sets Wait1, then after 2 s shows the policy page only if Wait1 is still true, passing that
    /// value.
    /// </summary>
    IEnumerator policyEnd() {
        Wait1 = true;
        yield return new WaitForSeconds(2f);
        if (Wait1) {
            TTUIPage.ShowPage<UINovicePolicyPage>(Wait1);
        }
    }
    public void initNextui() {

    }
    public void NoviceEnd() {
        StartCoroutine(noviceEnd());
    }
    /// <summary>
    /// Same delayed, Wait1-gated pattern as policyEnd, for the closing tutorial page.
    /// </summary>
    IEnumerator noviceEnd() {
        Wait1 = true;
        yield return new WaitForSeconds(2f);
        if (Wait1) {
            TTUIPage.ShowPage<UINoviceputupPage>(Wait1);
        }
    }
}
