/*
 * Runs the first-person survivor. It holds health, satiety and oxygen, and pushes each one into
 * its HUD bar whenever the value is set. Update ticks these stats once per second of game time,
 * keeps the buttons matched to the current PlayerMode, and counts down to Game.Lose after Death.
 * FixedUpdate works by mode: Common mode casts ahead from the view to label what is targeted and
 * to choose the action button, Building mode hands control to Building.Instance, and Craft mode
 * runs a crafting job. Start wires the UI buttons back into this class, and the handlers act on
 * whatever object the last Common-mode cast stored.
 */
using UnityEngine;
using UnityEngine.UI;                   // for UI usage
using UnityEngine.EventSystems;         // for UI EventSystem
using UnityEngine.SceneManagement;      // for SceneManager
using UnityEngine.Advertisements;

namespace Survival
{
    /// <summary>
    /// Implements HitableObject, so anything that damages hitable objects can reach the player
    /// through GetHit.
    /// </summary>
    public class PlayerController : MonoBehaviour, HitableObject
    {
        /// <summary>
        /// Assigned in Awake. If several controllers exist, the last one to wake wins. Crafting and
        /// building code in this class also goes through it.
        /// </summary>
        public static PlayerController Instance;

        /// <summary>
        /// Set only by Death and never cleared here. It stops the stat ticks and GetHit damage, and
        /// it starts the end countdown in Update.
        /// </summary>
        private bool isDead = false;
        /// <summary>
        /// Derived by the Satiety setter. While true, each stat tick takes 5% of maxHealth.
        /// </summary>
        private bool isHungry = false;
        /// <summary>
        /// Derived by the Oxygen setter. While true, each stat tick takes 10% of maxHealth, on top
        /// of any hunger loss.
        /// </summary>
        private bool isSuffocating = false;

        /// <summary>
        /// Its locked flag is forced true in Craft mode and false in other modes, every frame.
        /// </summary>
        public FirstPersonController fps;

        /// <summary>
        /// Divides the stored health, so it must be above zero.
        /// </summary>
        public float maxHealth;
        private float _health;
        public float Health
        {
            get
            {
                return _health;
            }
            set
            {
                // A negative delta means damage and raises the red overlay below. Healing leaves
                // the overlay to fade in UpdateRedRect.
                float delta = value - _health;
                // Death runs on every assignment at or below zero, before the value is clamped and
                // stored.
                if (value <= 0)Death();
                _health = Mathf.Clamp(value, 0f, maxHealth);
                relativeHealth = _health / maxHealth;
                Game.Instance.gameUI.healthBar.fillAmount = relativeHealth;
                // Below 30% health the bar gets its highlight and pulse tween. Both switch off
                // again once health rises to 30% or more.
                Game.Instance.gameUI.healthBarHighlight.SetActive(relativeHealth < 0.3f);
                Game.Instance.gameUI.healthBarTweener.Enabled = relativeHealth < 0.3f;

                if (delta < 0)
                {
                    // Damage adds five times its share of maxHealth to the overlay alpha. The
                    // floor is 0.5 minus the health fraction. Example: maxHealth 100, health 80 to
                    // 70 gives delta -10, so alpha rises by 0.5, with floor max(0, 0.5-0.7)=0.
                    redRectAlpha = Mathf.Clamp(redRectAlpha - delta / maxHealth * 5, Mathf.Max(0f, 0.5f - relativeHealth), 1f);
                    Game.Instance.gameUI.redRect.color = new Color(1, 1, 1, redRectAlpha);
                }
            }
        }
        /// <summary>
        /// Opacity of the red damage overlay, kept between the health-based floor and 1. Damage
        /// raises it and UpdateRedRect lowers it.
        /// </summary>
        private float redRectAlpha;
        /// <summary>
        /// Cached health fraction from 0 to 1. It sets the overlay floor in both the setter and
        /// UpdateRedRect.
        /// </summary>
        private float relativeHealth;

        private float _satiety;
        /// <summary>
        /// Stored in the range 0 to 100, and the bar shows one hundredth of it. The bar is
        /// highlighted below 35, i.e. relative 0.35.
        /// </summary>
        public float Satiety
        {
            get
            {
                return _satiety;
            }
            set
            {
                // Hunger is decided from the raw value. Any assignment of zero or less sets it,
                // and any positive one clears it.
                if (value <= 0) isHungry = true;
                else isHungry = false;
                _satiety = Mathf.Clamp(value, 0f, 100f);
                relativeSatiety = _satiety * 0.01f;
                Game.Instance.gameUI.satietyBar.fillAmount = relativeSatiety;
                Game.Instance.gameUI.satietyBarHighlight.SetActive(relativeSatiety < 0.35f);
                Game.Instance.gameUI.satietyBarTweener.Enabled = relativeSatiety < 0.35f;
            }
        }
        private float relativeSatiety;

        private float _oxygen;
        public float Oxygen
        {
            get
            {
                return _oxygen;
            }

            set
            {
                if (value <= 0) isSuffocating = true;
                else isSuffocating = false;
                // Oxygen is capped at 20 units. Underwater it drains one unit a second.
                _oxygen = Mathf.Clamp(value, 0f, 20f);
                // The bar appears once oxygen drops below 19.9 and hides at 19.9 or above.
                // Example: from full, a dive takes 0.1 s to show it, and a refill hides it
                // slightly before the value reaches 20.
                if (_oxygen < 19.9f)
                {
                    if(!Game.Instance.gameUI.oxygenBarGO.activeSelf)Game.Instance.gameUI.oxygenBarGO.SetActive(true);
                }
                else
                {
                    if(Game.Instance.gameUI.oxygenBarGO.activeSelf)Game.Instance.gameUI.oxygenBarGO.SetActive(false);
                }
                // The divisor must match the clamp's upper bound of 20, so that a full tank fills
                // the bar.
                float relativeOxygen = _oxygen / 20;
                Game.Instance.gameUI.oxygenBar.fillAmount = relativeOxygen;
            }
        }

        /// <summary>
        /// Collects deltaTime. Each time it passes 1, one stat tick is applied and 1 is subtracted,
        /// so any remainder carries over to the next tick.
        /// </summary>
        private float statsIncTimer; //таймер изменения статистик

        /// <summary>
        /// Exactly one mode is active at a time. It selects the FixedUpdate branch and which
        /// buttons Update shows.
        /// </summary>
        private PlayerMode mode;

        public enum PlayerMode
        {
            Common,
            Battle,
            Building,
            Craft
        }

        /// <summary>
        /// Seconds between Death and Game.Lose. It counts down only while the game state is Action.
        /// </summary>
        private float endDelay = 3f;

        /// <summary>
        /// Chopping progress needed to fell a tree. Example: treeDamage 100 scaled by 0.8–1.2 gives
        /// 80–120 per hit, so felling takes 9 to 13 hits.
        /// </summary>
        private float maxTreeHP = 1000;
        /// <summary>
        /// Wood and leaves added to the inventory each time a tree is felled.
        /// </summary>
        private int woodReward = 3;
        private int leafReward = 3;

        /// <summary>
        /// Mining progress needed to finish one stone. Reaching it pays stoneReward.
        /// </summary>
        private float maxStoneHP = 1000;
        private int stoneReward = 3;

        /// <summary>
        /// Supplies Attack, the Used flag, hit distance and the damage values for enemies, trees
        /// and stones.
        /// </summary>
        public Weapons weapons;
        [HideInInspector]
        public InventoryItem rightHandItem, leftHandItem;

        //Снаряды
        public GameObject arrowPref;
        public float arrowVelocity;
        public float boltVelocity;
        public float boomerangVelocity;

        //Атака
        private bool isAttack = false;
        /// <summary>
        /// Both entries are added to the attack button's EventTrigger in Start. Together they make
        /// isAttack follow the press and release.
        /// </summary>
        private EventTrigger.Entry attackBeginButtonEntry;
        private EventTrigger.Entry attackEndButtonEntry;

        //Вычислительные переменные
        public int enemiesLayer;
        /// <summary>
        /// Layer indices in the range 0–31, since Start shifts each one into a bit of layerMask.
        /// Casts compare hit layers against them to pick a branch.
        /// </summary>
        public int treesLayer;
        public int stonesLayer;
        public int containerLayer;
        public int buildingsLayer;
        /// <summary>
        /// Combined mask of the five layers. It limits both view casts, so other layers are
        /// invisible to targeting and hitting.
        /// </summary>
        private int layerMask;

        /// <summary>
        /// Its transform's position and forward give the cast ray, and its radius gives the
        /// sphere's width.
        /// </summary>
        public SphereCollider sphereForCast;
        /// <summary>
        /// Chopping progress is kept for one tree only. Hitting a different tree restarts the count
        /// at zero on the new one.
        /// </summary>
        private GameObject currentTree;
        private float currentTreeValue;

        /// <summary>
        /// Mining progress for a single stone, reset the same way as trees.
        /// </summary>
        private GameObject currentStone;
        private float currentStoneValue;

        /// <summary>
        /// Last container the Common cast found. It is never cleared on looking away, and
        /// OpenContainer reads it.
        /// </summary>
        private GameObject currentContainer;

        /// <summary>
        /// Last building-layer object the view cast hit. Harvest, UseDoor and DestroyBuilding act
        /// on it, and only DestroyBuilding clears it.
        /// </summary>
        private GameObject currentBuilding;

        [HideInInspector]
        public Animal bowTarget;

        [HideInInspector]
        public float bowTargetLabelTimer;

        public Inventory inventory;

        /// <summary>
        /// Seconds left on the item in progress.
        /// </summary>
        private float craftTimer;
        private CraftingItem craftingItem;
        /// <summary>
        /// craftingItemCount is the number requested, and craftingItemNum is the number already
        /// delivered.
        /// </summary>
        private int craftingItemCount;
        private int craftingItemNum;

        public GameObject torch;
        public Torch torchScript;

        /// <summary>
        /// Wraps the on-screen action button together with four handlers. UpdateCommonMode switches
        /// its Type for containers, bonfires, gardens and doors.
        /// </summary>
        private ActionButton actionButton;

        /// <summary>
        /// Setting Instance in Awake lets other components' Start methods use it before this Start
        /// runs.
        /// </summary>
        private void Awake()
        {
            Instance = this;
        }

        // Use this for initialization
        void Start()
        {
            // PointerDown sets isAttack and PointerUp clears it, so holding the button makes
            // Update call Attack every frame in Common mode.
            attackBeginButtonEntry = new EventTrigger.Entry();
            attackBeginButtonEntry.eventID = EventTriggerType.PointerDown;
            attackBeginButtonEntry.callback.AddListener(delegate (BaseEventData eventData)
            {
                isAttack = true;
            });
            Game.Instance.gameUI.attackButton.triggers.Add(attackBeginButtonEntry);

            attackEndButtonEntry = new EventTrigger.Entry();
            attackEndButtonEntry.eventID = EventTriggerType.PointerUp;
            attackEndButtonEntry.callback.AddListener(delegate (BaseEventData eventData)
            {
                isAttack = false;
            });
            Game.Instance.gameUI.attackButton.triggers.Add(attackEndButtonEntry);

            Game.Instance.gameUI.weaponButton.onClick.AddListener(OnWeaponButton);

            // Bound straight to Building.Instance, so that singleton must already exist when this
            // Start runs.
            Game.Instance.gameUI.buildButton.onClick.AddListener(Building.Instance.OK);
            
            Game.Instance.gameUI.bagButton.onClick.AddListener(OnOpenBagButton);

            // The four handlers all act on the object stored by the most recent Common-mode cast:
            // open a container, show the bonfire, harvest a garden, use a door.
            actionButton = new ActionButton(Game.Instance.gameUI.actionButtonSprite, Game.Instance.gameUI.actionButton,
                OpenContainer, inventory.ShowBonfire, Harvest, UseDoor);

            Game.Instance.gameUI.destroingButton.onClick.AddListener(DestroyBuilding);

            Game.Instance.gameUI.healthButton.onClick.AddListener(OnHealthButton);

            Game.Instance.gameUI.satietyButton.onClick.AddListener(OnSatietyButton);

            //Заполение маски слоев
            layerMask = (1 << enemiesLayer) | (1 << treesLayer) | (1 << stonesLayer) | (1 << containerLayer) | (1 << buildingsLayer);
            mode = PlayerMode.Common;
        }

        // Update is called once per frame
        void Update()
        {
            // Gameplay runs only in the Game state. In other states the attack flag is dropped, so
            // a press held across a menu does not resume attacking.
            if (Game.Instance.state == Game.GameState.Game)
            {
                if (!isDead)
                {
                    if (isAttack && mode == PlayerMode.Common)
                    {
                        Attack();
                    }

                    // Button visibility is matched to the mode each frame. activeSelf is checked
                    // first, so SetActive is called only when the state actually changes.
                    if (!Game.Instance.gameUI.attackButton.gameObject.activeSelf && mode == PlayerMode.Common)
                        Game.Instance.gameUI.attackButton.gameObject.SetActive(true);
                    if (Game.Instance.gameUI.attackButton.gameObject.activeSelf && mode != PlayerMode.Common)
                        Game.Instance.gameUI.attackButton.gameObject.SetActive(false);

                    if (Game.Instance.gameUI.actionButton.gameObject.activeSelf && mode != PlayerMode.Common)
                        Game.Instance.gameUI.actionButton.gameObject.SetActive(false);
                    // Leaving Common mode while the button is held cancels the attack.
                    if (isAttack && mode != PlayerMode.Common) isAttack = false;

                    if (!Game.Instance.gameUI.buildButton.gameObject.activeSelf && mode == PlayerMode.Building)
                        Game.Instance.gameUI.buildButton.gameObject.SetActive(true);
                    if (Game.Instance.gameUI.buildButton.gameObject.activeSelf && mode != PlayerMode.Building)
                        Game.Instance.gameUI.buildButton.gameObject.SetActive(false);

                    if (mode == PlayerMode.Craft && !fps.locked) fps.locked = true;
                    if (mode != PlayerMode.Craft && fps.locked) fps.locked = false;
                    // The cancel button stays visible in Building and Craft modes, whose start
                    // methods bind its listener.
                    if (!Game.Instance.gameUI.сancelButton.gameObject.activeSelf)
                    {
                        if (mode == PlayerMode.Building || mode == PlayerMode.Craft) Game.Instance.gameUI.сancelButton.gameObject.SetActive(true);
                    }
                    if (Game.Instance.gameUI.сancelButton.gameObject.activeSelf && mode != PlayerMode.Building && mode != PlayerMode.Craft)
                        Game.Instance.gameUI.сancelButton.gameObject.SetActive(false);

                    // Below height 35.2 the player counts as underwater, and Level is told each
                    // frame.
                    if(transform.position.y < 35.2f)
                    {
                        // Oxygen changes by the frame's time, one unit a second. Surfacing refills
                        // four times faster than diving drains.
                        if (_oxygen > 0) Oxygen -= Time.deltaTime;
                        Level.Instance.UnderWater = true;
                    }
                    else
                    {
                        // Example: an empty tank refills to 20 in 5 s at 4 units per second.
                        if (_oxygen < 20) Oxygen += 4 * Time.deltaTime;
                        Level.Instance.UnderWater = false;
                    }

                    // One tick per second. With maxHealth 100, hunger costs 5/s, suffocation costs
                    // 10/s, and with neither health returns 0.44/s, a full bar in 225 s. Satiety
                    // falls 1/3 per tick, from 100 to 0 in 300 s.
                    if(statsIncTimer> 1f)
                    {
                        // The flags are read before Satiety is lowered, so the first hunger damage
                        // lands one tick after satiety reaches zero.
                        if(isHungry) Health -= 0.05f * maxHealth;
                        if(isSuffocating)Health -= 0.1f * maxHealth;
                        if (!isHungry && !isSuffocating) Health += (1 / 225f) * maxHealth;
                        Satiety -= 1 / 3f;
                        statsIncTimer --;
                    }
                    else statsIncTimer += Time.deltaTime;
                }
                // Runs even when dead, so the overlay keeps fading during the end delay.
                UpdateRedRect(Time.deltaTime);
            }
            else
            {
                if (isAttack) isAttack = false;
            }

            // Death switches the state to Action. After endDelay (3 s by default) the game is
            // lost, and only this component is destroyed.
            if (Game.Instance.state == Game.GameState.Action && isDead)
            {
                if (endDelay < 0)
                {
                    Game.Instance.Lose();
                    Destroy(this);
                }
                else endDelay -= Time.deltaTime;
            }
        }

        /// <summary>
        /// Modes are driven at the physics rate. The crafting timer therefore steps by
        /// fixedDeltaTime.
        /// </summary>
        private void FixedUpdate()
        {
            if (Game.Instance.state == Game.GameState.Game)
            {
                switch (mode)
                {
                    case PlayerMode.Common:
                        UpdateCommonMode();
                        break;
                    case PlayerMode.Building:
                        Building.Instance.UpdateBuilding();
                        break;
                    case PlayerMode.Craft:
                        UpdateCraftMode();
                        break;
                }
            }
        }

        public void OnFPSMove()
        {
            
        }

        public void OnFPSRotation()
        {
            
        }

        //Режим исследования локации и подбора предметов
        void UpdateCommonMode()
        {
            //Определение обьекта взаимодействия
            Ray ray_ = new Ray(sphereForCast.transform.position, sphereForCast.transform.forward);
            RaycastHit hit_ = new RaycastHit();
            // Each branch only turns on what it claims. After all casts, the label is cleared and
            // any button not claimed here is hidden.
            bool noneLabel = false;
            bool actionButtonActive = false;
            bool destroingButtonActive = false;
            // Looks up to 2 units along the view direction. Only the first masked hit is handled.
            if (Physics.SphereCast(ray_, sphereForCast.radius, out hit_, 2, layerMask))
            {
                if (hit_.collider.gameObject.layer == enemiesLayer)
                {
                    // The Animal is looked up on the collider's attached rigidbody, so hits on
                    // child colliders still find it. A collider with no rigidbody yields no label.
                    Animal enemy_ = hit_.collider.attachedRigidbody? hit_.collider.attachedRigidbody.gameObject.GetComponent<Animal>() : null;
                    if (enemy_ != null)
                    {
                        noneLabel = true;
                        Game.Instance.gameUI.objectLabel.SetEnemy(enemy_.Health / enemy_.maxHealth, enemy_.tag);
                    }
                }
                else
                if (hit_.collider.gameObject.layer == treesLayer)
                {
                    noneLabel = true;
                    // Shows chopping progress only for the tree currently being cut. Example: 400
                    // of 1000 shows 0.4. Any other tree shows 0.
                    Game.Instance.gameUI.objectLabel.SetTree((hit_.collider.gameObject == currentTree) ? Mathf.Clamp01(currentTreeValue / maxTreeHP) : 0f, hit_.collider.gameObject.tag);
                }
                else
                if (hit_.collider.gameObject.layer == stonesLayer)
                {
                    noneLabel = true;
                    Game.Instance.gameUI.objectLabel.SetStone((hit_.collider.gameObject == currentStone) ? Mathf.Clamp01(currentStoneValue / maxStoneHP) : 0f, hit_.collider.gameObject.tag);
                }
                else
                if (hit_.collider.gameObject.layer == containerLayer)
                {
                    Container container_ = hit_.collider.gameObject.GetComponent<Container>();
                    if (container_ != null)
                    {
                        currentContainer = hit_.collider.gameObject;
                        if (!Game.Instance.gameUI.actionButton.gameObject.activeSelf)
                            Game.Instance.gameUI.actionButton.gameObject.SetActive(true);
                        actionButton.Type = ActionButton.ActionButtonType.Hand;
                        actionButtonActive = true;
                        noneLabel = true;
                        Game.Instance.gameUI.objectLabel.SetContainer(container_.name);
                    }
                }
                else
                if (hit_.collider.gameObject.layer == buildingsLayer)
                {
                    noneLabel = true;
                    currentBuilding = hit_.collider.gameObject;
                    destroingButtonActive = true;
                    if (!Game.Instance.gameUI.destroingButton.gameObject.activeSelf)
                        Game.Instance.gameUI.destroingButton.gameObject.SetActive(true);
                    if (hit_.collider.gameObject.tag == "Bonfire")
                    {
                        Bonfire bonfire_ = hit_.collider.gameObject.GetComponent<Bonfire>();
                        if(bonfire_ != null)
                        {
                            // Fraction of the fire's lifetime left on its timer. Example: timer 30
                            // of lifeTime 120 gives 0.25. The action button is offered only while
                            // it is above 0.001.
                            float x = bonfire_.timer / bonfire_.lifeTime;
                            Game.Instance.gameUI.objectLabel.SetBuilding(x, hit_.collider.gameObject.tag.ToUpper());
                            if (!Game.Instance.gameUI.actionButton.gameObject.activeSelf && x > 0.001f)
                                Game.Instance.gameUI.actionButton.gameObject.SetActive(true);
                            actionButton.Type = ActionButton.ActionButtonType.Bonfire;
                            actionButtonActive = x > 0.001f;
                        }
                        else
                        {
                            if (Game.Instance.gameUI.actionButton.gameObject.activeSelf)
                                Game.Instance.gameUI.actionButton.gameObject.SetActive(false);
                            Game.Instance.gameUI.objectLabel.SetBuilding(0f, hit_.collider.gameObject.tag.ToUpper());
                        }
                    }else
                        if (hit_.collider.gameObject.tag == "Garden")
                    {
                        Garden garden_ = hit_.collider.gameObject.GetComponent<Garden>();
                        if (garden_ != null)
                        {
                            // Growth fraction for the label. The harvest button appears only once
                            // the garden reports IsEnd.
                            float x = garden_.timer / garden_.growthTime;
                            Game.Instance.gameUI.objectLabel.SetBuilding(x, hit_.collider.gameObject.tag.ToUpper());
                            if (garden_.IsEnd)
                            {
                                if (!Game.Instance.gameUI.actionButton.gameObject.activeSelf)
                                    Game.Instance.gameUI.actionButton.gameObject.SetActive(true);
                                actionButton.Type = ActionButton.ActionButtonType.Pumpkin;
                                actionButtonActive = true;
                            }
                        }
                        else
                        {
                            if (Game.Instance.gameUI.actionButton.gameObject.activeSelf)
                                Game.Instance.gameUI.actionButton.gameObject.SetActive(false);
                            Game.Instance.gameUI.objectLabel.SetBuilding(0f, hit_.collider.gameObject.tag.ToUpper());
                        }
                    }else if (hit_.collider.gameObject.tag == "Door")
                    {
                        // The Door component lives on the parent of the tagged collider. UseDoor
                        // looks it up the same way.
                        Door door = hit_.collider.gameObject.transform.parent ? 
                            hit_.collider.gameObject.transform.parent.GetComponent<Door>() : null;
                        if (door != null)
                        {
                            if (!Game.Instance.gameUI.actionButton.gameObject.activeSelf)
                                Game.Instance.gameUI.actionButton.gameObject.SetActive(true);
                            actionButtonActive = true;
                            actionButton.Type = ActionButton.ActionButtonType.Door;
                        }
                        else
                        {
                            if (Game.Instance.gameUI.actionButton.gameObject.activeSelf)
                                Game.Instance.gameUI.actionButton.gameObject.SetActive(false);
                        }
                        Game.Instance.gameUI.objectLabel.SetBuilding(0f, hit_.collider.gameObject.tag.ToUpper());
                    }
                    else
                    {
                        if (Game.Instance.gameUI.actionButton.gameObject.activeSelf)
                            Game.Instance.gameUI.actionButton.gameObject.SetActive(false);
                        Game.Instance.gameUI.objectLabel.SetBuilding(0, hit_.collider.gameObject.tag.ToUpper());
                    }
                }
            }

            // Fallback when the view cast labelled nothing: a body-height capsule, from 1.5 below
            // to 1.5 above the player with radius 0.5, looks 2 units forward for containers only.
            if (!noneLabel && Physics.CapsuleCast(transform.position - 1.5f * Vector3.up, transform.position + 1.5f * Vector3.up, 0.5f, transform.forward, out hit_, 2, 1 << containerLayer))
            {
                Container container_ = hit_.collider.gameObject.GetComponent<Container>();
                if (container_ != null)
                {
                    if (!Game.Instance.gameUI.actionButton.gameObject.activeSelf)
                        Game.Instance.gameUI.actionButton.gameObject.SetActive(true);
                    noneLabel = true;
                    Game.Instance.gameUI.objectLabel.SetContainer(container_.name);
                    actionButtonActive = true;
                    actionButton.Type = ActionButton.ActionButtonType.Hand;
                    currentContainer = hit_.collider.gameObject;
                }
            }

            // The bow target's label shows for a limited time, but only when nothing nearer is
            // labelled. The timer pauses while something else is. A destroyed target ends it at
            // once.
            if (!noneLabel && bowTargetLabelTimer > 0)
            {
                bowTargetLabelTimer -= Time.fixedDeltaTime;
                if (bowTarget != null)
                {
                    noneLabel = true;
                    Game.Instance.gameUI.objectLabel.SetEnemy(bowTarget.Health / bowTarget.maxHealth, bowTarget.tag);
                }
                else
                {
                    bowTargetLabelTimer = -1;
                }
            }

            if (!noneLabel) Game.Instance.gameUI.objectLabel.SetNone();
            if (!actionButtonActive && Game.Instance.gameUI.actionButton.gameObject.activeSelf)
                Game.Instance.gameUI.actionButton.gameObject.SetActive(false);
            if (!destroingButtonActive && Game.Instance.gameUI.destroingButton.gameObject.activeSelf)
                Game.Instance.gameUI.destroingButton.gameObject.SetActive(false);
            if (Game.Instance.gameUI.torchButtonFilling != null)
            {
                // The torch button's fill follows torchScript.TimeValue, so torchScript must be
                // assigned whenever that button exists.
                Game.Instance.gameUI.torchButtonFilling.fillAmount = torchScript.TimeValue();
            }
            
        }

        

        public void Attack()
        {
            weapons.Attack();
        }

        public void OnWeaponButton()
        {
            // Toggles between drawing and holding away the weapon.
            if (weapons.Used)
            {
                TakeInWeapon();
            }
            else
            {
                TakeOutWeapon();
            }
        }

        public void TakeInWeapon()
        {
            weapons.Used = false;
        }
        public void TakeOutWeapon()
        {
            // Building and crafting are ended first, so the drawn weapon is used in Common mode.
            CancelBuilding();
            CancelCraft();
            weapons.Used = true;
        }

        //Режим крафта
        void UpdateCraftMode()
        {
            // Example: item time 4 s and count 3. Ingredients for the first item are taken in
            // CraftItem. Each later item takes its ingredients when the previous one is delivered.
            // Three items arrive over about 12 s, then crafting ends.
            if (craftTimer > 0)
            {
                craftTimer -= Time.fixedDeltaTime;
                // Fill rises from 0 to 1 as the timer runs down. Example: 1 s left of 4 gives
                // 0.75.
                Game.Instance.gameUI.processProgressBar.fillAmount = 1f - Mathf.Clamp01(craftTimer / craftingItem.time);
            }
            else
            {
                //Выдаем полученные предметы инвентарю
                if (craftingItem.plural)
                    Instance.inventory.SetPluralItemCount(craftingItem.key, Instance.inventory.GetPluralItemCount(craftingItem.key) + craftingItem.count);
                else
                    Instance.inventory.AddIndividualItem(craftingItem.key);
                // The counter is incremented before the comparison, so it holds the number
                // delivered. A count of 0 or 1 still yields exactly one item.
                if (++craftingItemNum >= craftingItemCount)
                {
                    CancelCraft();
                }
                else
                {
                    //Исчерпываем ингридиенты для создания второго и последующих предметов
                    foreach (CraftingIngredient ingredient_ in craftingItem.ingredients)
                    {
                        inventory.SetPluralItemCount(ingredient_.key, inventory.GetPluralItemCount(ingredient_.key) - ingredient_.count);
                    }
                    //Готовимся к производству следующего предмета
                    craftTimer = craftingItem.time;
                    Game.Instance.gameUI.processProgressBar.fillAmount = 0;
                    // Shows items delivered out of items requested, e.g. "Making: 1/3" after the
                    // first.
                    Game.Instance.gameUI.processText.text = "Making: " + craftingItemNum.ToString() + "/" + craftingItemCount.ToString();
                }
                UISounds.PlaySound("inventory");
            }
        }

        /// <summary>
        /// Starts a job by taking the first item's ingredients at once and switching to Craft mode.
        /// Ingredient counts are not checked here.
        /// </summary>
        public void CraftItem(CraftingItem itemToCraft, int count)
        {
            fps.locked = true;
            mode = PlayerMode.Craft;
            craftingItemNum = 0;
            craftingItemCount = count;
            Game.Instance.gameUI.processUI.SetActive(true);
            Game.Instance.gameUI.processProgressBar.fillAmount = 0f;
            Game.Instance.gameUI.processImage.sprite = Items.SpriteOfItem(itemToCraft.key);
            Game.Instance.gameUI.processText.text = "Making: 0/" + count.ToString();
            craftingItem = itemToCraft;
            craftTimer = craftingItem.time;
            //Исчерпываем ингридиенты для создания
            foreach (CraftingIngredient ingredient_ in craftingItem.ingredients)
            {
                inventory.SetPluralItemCount(ingredient_.key, inventory.GetPluralItemCount(ingredient_.key) - ingredient_.count);
            }
            //Всплывающее окошко процесса крафта           
            Game.Instance.gameUI.сancelButton.onClick.RemoveAllListeners();
            Game.Instance.gameUI.сancelButton.onClick.AddListener(CancelCraft);
            Game.Instance.gameUI.сancelButton.gameObject.SetActive(true);
        }

        /// <summary>
        /// Returns to Common mode whatever the current mode is. Ingredients already taken for the
        /// item in progress are not returned.
        /// </summary>
        public void CancelCraft()
        {
            fps.locked = true;
            mode = PlayerMode.Common;
            Game.Instance.gameUI.processUI.SetActive(false);
            Game.Instance.gameUI.сancelButton.onClick.RemoveAllListeners();
            Game.Instance.gameUI.сancelButton.gameObject.SetActive(false);
        }

        //Работа с постройками
        public void StartBuilding(InventoryItemBuilding _building)
        {
            // Any running craft is ended before building mode takes over the shared cancel button.
            CancelCraft();
            Game.Instance.gameUI.objectLabel.SetNone();
            Game.Instance.gameUI.buildButtonSprite.sprite = Items.SpriteOfItem(_building.key);
            Game.Instance.gameUI.buildButtonSprite.enabled = true;
            // Tells Building which structure to place. FixedUpdate then calls UpdateBuilding each
            // physics step.
            Building.Instance.buildingType = _building.buildingType;
            Instance.mode = PlayerMode.Building;
            Game.Instance.gameUI.сancelButton.onClick.RemoveAllListeners();
            Game.Instance.gameUI.сancelButton.onClick.AddListener(CancelBuilding);
            Game.Instance.gameUI.сancelButton.gameObject.SetActive(true);
        }

        /// <summary>
        /// Also run by TakeOutWeapon and OnOpenBagButton, so Building.Instance.Cancel is called
        /// even when no placement is active.
        /// </summary>
        public void CancelBuilding()
        {
            Building.Instance.Cancel();
            mode = PlayerMode.Common;
            Game.Instance.gameUI.сancelButton.onClick.RemoveAllListeners();
            Game.Instance.gameUI.сancelButton.gameObject.SetActive(false);
        }

        public void OnOpenBagButton()
        {
            CancelBuilding();
            CancelCraft();
            inventory.Mode = Inventory.InventoryMode.Bag;
            // The Bag state stops this class's gameplay in Update and FixedUpdate until the state
            // returns to Game.
            Game.Instance.state = Game.GameState.Bag;
            inventory.ResetItemsUI();
            inventory.ResetLeftSide();
            inventory.UnselectItem();
            UISounds.PlaySound("inventory");
        }

        /// <summary>
        /// Fades the overlay at 0.5 alpha per second down to 0.5 minus the health fraction.
        /// Example: at full health it goes from 1 to 0 in 2 s. At 30% health it stops at 0.2.
        /// </summary>
        private void UpdateRedRect(float deltaTime)
        {
            if (redRectAlpha > Mathf.Max(0f, 0.5f - relativeHealth))
            {
                redRectAlpha = Mathf.Clamp(redRectAlpha - deltaTime * 0.5f, Mathf.Max(0f, 0.5f - relativeHealth), 1f);
                Game.Instance.gameUI.redRect.color = new Color(1, 1, 1, redRectAlpha);
            }
        }

        public void OpenContainer()
        {
            // Acts on the last container seen, even if it is no longer in view.
            if (currentContainer != null)
            {
                Container container_ = currentContainer.GetComponent<Container>();
                if (container_ != null)
                {
                    inventory.ShowContainer(container_, true);
                }
            }
        }

        public void Harvest()
        {
            if(currentBuilding != null)
            {
                Garden garden_ = currentBuilding.GetComponent<Garden>();
                if (garden_ != null)
                {
                    // Adds one pumpkin per call.
                    int pumpkinCount = inventory.GetPluralItemCount(Items.ItemKey.Pumpkin);
                    inventory.SetPluralItemCount(Items.ItemKey.Pumpkin, pumpkinCount + 1);
                    // The garden's Type is assigned its own current value.
                    garden_.Type = garden_.Type;
                }
            }
        }

        public void UseDoor()
        {
            if (currentBuilding != null && currentBuilding.transform.parent != null)
            {
                Door door_ = currentBuilding.transform.parent.GetComponent<Door>();
                if (door_ != null)
                {
                    // Passes the player's position along with the request to the door.
                    door_.UseDoor(transform.position);
                }
            }
        }

        public void DestroyBuilding()
        {
            if(currentBuilding != null)
            {
                Building.Instance.DestroyBuilding(currentBuilding);
                // Cleared so that repeated presses do nothing until another building is targeted.
                currentBuilding = null;
            }
        }

        public void HitTarget()
        {
            Ray ray_ = new Ray(sphereForCast.transform.position, sphereForCast.transform.forward);
            RaycastHit hit_ = new RaycastHit();
            
            // Same cast origin as UpdateCommonMode, but the reach is weapons.distance. Damage is
            // scaled by 0.8–1.2, so a damage of 10 lands as 8 to 12.
            if (Physics.SphereCast(ray_, sphereForCast.radius, out hit_, weapons.distance, layerMask))
            {
                if (hit_.collider.gameObject.layer == enemiesLayer)
                {
                    HitableObject hitableEnemy = hit_.collider.attachedRigidbody ? hit_.collider.attachedRigidbody.gameObject.GetComponent<HitableObject>() : null;
                    if (hitableEnemy != null)
                    {
                        hitableEnemy.GetHit(weapons.damage * Random.Range(0.8f, 1.2f));
                        UISounds.PlaySoundWithAudioSource("bag");
                    }
                }
                else
                    if ( hit_.collider.gameObject.layer == treesLayer)
                {
                    if (hit_.collider.gameObject != currentTree)
                    {
                        currentTree = hit_.collider.gameObject;
                        // Switching to a new tree discards progress on the previous one.
                        currentTreeValue = 0;
                    }
                    currentTreeValue += weapons.treeDamage * Random.Range(0.8f, 1.2f);
                    // Example: treeDamage 250 averages 1000 after 4 hits. The tree is then removed
                    // through LocationController, and wood and leaves are paid.
                    if (currentTreeValue >= maxTreeHP)
                    {
                        currentTree = null;
                        currentTreeValue = 0;
                        int logs = inventory.GetPluralItemCount(Items.ItemKey.Wood);
                        int leafs = inventory.GetPluralItemCount(Items.ItemKey.Leaf);
                        inventory.SetPluralItemCount(Items.ItemKey.Wood, logs + woodReward);
                        inventory.SetPluralItemCount(Items.ItemKey.Leaf, leafs + leafReward);
                        UISounds.PlaySound("food");
                        LocationController.Instance.RemoveTree(hit_.collider.gameObject);
                    }
                    UISounds.PlaySoundWithAudioSource("tree");
                }
                else
                    if (hit_.collider.gameObject.layer == stonesLayer)
                {
                    if (hit_.collider.gameObject != currentStone)
                    {
                        currentStone = hit_.collider.gameObject;
                        currentStoneValue = 0;
                    }
                    currentStoneValue += weapons.stoneDamage * Random.Range(0.8f, 1.2f);
                    // Unlike trees, the stone object is not removed here. Its progress resets to
                    // 0, so the same stone can be mined again.
                    if (currentStoneValue >= maxStoneHP)
                    {
                        currentStone = null;
                        currentStoneValue = 0;
                        int stones = inventory.GetPluralItemCount(Items.ItemKey.Stone);
                        inventory.SetPluralItemCount(Items.ItemKey.Stone, stones + stoneReward);
                        UISounds.PlaySound("food");
                    }
                    UISounds.PlaySoundWithAudioSource("mining");
                }
            }else
                UISounds.PlaySound("attack");
        }

        public void GetHit(float _damage)
        {
            // Damage is ignored once dead, but any running craft is still cancelled.
            if (!isDead)
            {
                Health -= _damage;
                UISounds.PlaySoundWithAudioSource("bag");
            }
            CancelCraft();
        }

        private void Death()
        {
            // Leaving the Game state stops the stat ticks, mode updates and attacks. isDead then
            // starts the end countdown in Update.
            Game.Instance.state = Game.GameState.Action;
            isDead = true;
        }

        public void OnHealthButton()
        {
            // Nothing happens if the rewarded video placement is not ready. The reward is granted
            // only from the result callback.
            if (Advertisement.IsReady("rewardedVideo"))
            {
                var options = new ShowOptions { resultCallback = HealthCallbackHandler };
                Advertisement.Show("rewardedVideo", options);
            }
        }

        public void OnSatietyButton()
        {
            if (Advertisement.IsReady("rewardedVideo"))
            {
                var options = new ShowOptions { resultCallback = SatietyCallbackHandler };
                Advertisement.Show("rewardedVideo", options);
            }
        }

        /// <summary>
        /// Only a finished video restores health. The assignment goes through the setter, so the
        /// bars and highlight update and the overlay is not raised.
        /// </summary>
        private void HealthCallbackHandler(ShowResult result)
        {
            switch (result)
            {
                case ShowResult.Finished:
                    Health = maxHealth;
                    break;
                case ShowResult.Skipped:
                    Debug.Log("Ad Skipped");
                    break;
                case ShowResult.Failed:
                    Debug.Log("Ad failed");
                    break;
            }
        }

        /// <summary>
        /// Only a finished video refills satiety. Setting 100 clears hunger through the setter.
        /// </summary>
        private void SatietyCallbackHandler(ShowResult result)
        {
            switch (result)
            {
                case ShowResult.Finished:
                    Satiety = 100f;
                    break;
                case ShowResult.Skipped:
                    break;
                case ShowResult.Failed:
                    break;
            }
        }
    }
}
