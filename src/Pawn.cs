/*
 * Drives one game piece on a dice board, from setup to its moves, merges into a Carriage, attacks,
 * status effects and skills. Setup links the piece to its Player, character row and skill row, and
 * creates its helper visuals; the sPositionData instance held in positionData records its logical
 * board location. A normal move runs StartMove, then MoveToNextNode, then a chain of StartJump
 * tweens, then EndMove, while skill moves go through JumpToNode, StartJumpToNode, JumpToParentPawn
 * and StartPositionChange. A Child piece is hidden and answers node queries through its carriage's
 * OriginMainPawn. IsActivateSkill gates UseSkill, and CheckAutoSkill decides whether an automatic
 * skill fires, choosing a target on the Owner as it does so.
 */
using UnityEngine;
using DG.Tweening;
using System;
using System.Collections.Generic;

namespace DiceClient
{
    /// <summary>
    /// Awake must run before Setup, because Setup and every position helper use the transform
    /// cached there. Setup runs only on objects whose Awake has already run; a never-activated
    /// instance leaves the field null.
    /// </summary>
    public class Pawn : MonoBehaviour
    {
        /// <summary>
        /// Signature of the one-shot continuation that Hit stores and OnHit invokes once the hit
        /// resolves.
        /// </summary>
        public delegate void Callback();

        /// <summary>
        /// Complete is terminal. SetState ignores every later change once State is Complete,
        /// Active(true) refuses to show the piece, and IsOnBoard reports false. BackToRoot is the
        /// only path in this class that leaves it, by assigning State directly. Within the class
        /// the code itself sets None, Moving, EndMove and Attack; other values come in through the
        /// public SetState.
        /// </summary>
        public enum eState
        {
            None,
            Moving,
            EndMove,
            WaitForSelect,
            Attack,
            UnderAttack,
            StepOnMine,
            Complete
        }

        /// <summary>
        /// None is a solo piece. A Parent leads a Carriage and its flag shows the carriage's pawn
        /// count. A Child is hidden, is removed from its node, and defers GetCurNode and
        /// GetCurNodeId to MyCarriage.OriginMainPawn.
        /// </summary>
        public enum eCombineState
        {
            None,
            Parent,
            Child
        }

        /// <summary>
        /// Hides the inherited Component.transform so later code reads the value cached in Awake;
        /// it is null until Awake has run.
        /// </summary>
        private Transform transform;

        /// <summary>
        /// Holds at most one pending continuation: Hit overwrites it, and OnHit invokes and clears
        /// it, so it fires once per resolved hit.
        /// </summary>
        private Callback callbackAfterHit;

        /// <summary>
        /// Used by SetTransparent and for the emission colour read in Setup; both tolerate it being
        /// left unassigned.
        /// </summary>
        public Renderer mainRenderer;

        /// <summary>
        /// Toggled by ShowAtkObjs, which EvtAttack calls with false when the attack event fires;
        /// null entries are skipped.
        /// </summary>
        public GameObject[] atkObjs;

        /// <summary>
        /// Toggled by ShowSkillObjs, which PlayUseSkillAni turns on; null entries are skipped.
        /// </summary>
        public GameObject[] skillObjs;

        [Header("Effect")]
        public ParticleSystem effMyPos;

        /// <summary>
        /// The animation driver found under this object; every animation call in the class goes
        /// through it, so it must exist before Active(true), a move or an attack.
        /// </summary>
        private AniEvent aniEvent;

        /// <summary>
        /// Snapshot of a piece's board location. Node fields are references to shared board nodes,
        /// while Pos and Dir are Vector3 values copied on assignment.
        /// </summary>
        public class sPositionData
        {
            public Node CurNode;
            public Node PrevNode;
            public Node ChooseCenterNode;
            public Vector3 Pos;
            public Vector3 Dir;

            public sPositionData()
            {
            }

            /// <summary>
            /// Field-by-field copy of another pawn's live position. The copy shares that pawn's
            /// Node objects but keeps its own Pos and Dir values, so later moves of the source do
            /// not change it.
            /// </summary>
            public sPositionData(Pawn pawn)
            {
                CurNode = pawn.positionData.CurNode;
                PrevNode = pawn.positionData.PrevNode;
                ChooseCenterNode = pawn.positionData.ChooseCenterNode;
                Pos = pawn.positionData.Pos;
                Dir = pawn.positionData.Dir;
            }

            /// <summary>
            /// Puts the piece logically on the board's root node with no previous or fork node. Pos
            /// and Dir keep whatever they held.
            /// </summary>
            public void Init()
            {
                CurNode = MonoSingleton<Board>.Instance.rootNode;
                PrevNode = null;
                ChooseCenterNode = null;
            }
        }

        /// <summary>
        /// Created once here and afterwards only mutated. GetPositionData returns this same
        /// instance, so a holder of it sees later moves.
        /// </summary>
        private sPositionData positionData = new sPositionData();

        /// <summary>
        /// Assigned by SetFoothold; BackToRoot only touches it when it is set.
        /// </summary>
        private Foothold foothold;

        /// <summary>
        /// Captured in Awake, before Setup instantiates the flag, pointer, shadow and effects, so
        /// it holds only the renderers present in the prefab itself.
        /// </summary>
        private Renderer[] allRenderer;

        private Renderer rendererEffMyPos;

        private ParticleSystem pointer;

        private ParticleSystem psStealth;

        /// <summary>
        /// Created in Setup only when a skill row exists; Fire moves it toward the target and hands
        /// it the completion callback.
        /// </summary>
        private ProjectileController projectile;

        /// <summary>
        /// Team colour from Setup. Color.white is treated as "no colour" by CreatePointer, which
        /// then substitutes a fixed blue.
        /// </summary>
        private Color color;

        public string skillIconName;

        public string skillIconAtlasName;

        /// <summary>
        /// Per-character status row whose only reader here is GetManaCharge.
        /// </summary>
        private CharacterTable.CharacterStatus.Param paramStatus;

        /// <summary>
        /// World-space collider bounds copied once in Awake. The head, center and foot helpers add
        /// its y extents to the local position.
        /// </summary>
        public Bounds Bounds { get; private set; }
        public int Index { get; private set; }
        public int CharacterID { get; private set; }
        public Carriage MyCarriage { get; private set; }
        public Pawn ParentPawn { get; private set; }
        public Player Owner { get; private set; }
        public eState State { get; private set; }
        public eCombineState CombineState { get; set; }

        public int Grade { get; private set; }

        public string IconName { get; private set; }

        public CharacterTable.Base.Param Param { get; private set; }

        /// <summary>
        /// The node the current hop tween is heading for. Each hop in MoveToNextNode replaces it
        /// with the next path entry.
        /// </summary>
        public Node CurDestNode { get; private set; }

        private Node destNode;
        /// <summary>
        /// First entry of the move path. EndMove copies it into PrevNode once the hops finish.
        /// </summary>
        private Node curPrevNode;
        /// <summary>
        /// Reset to Constants.MOVE_DURATION before every hop, so a change from outside lasts only
        /// until the next hop starts.
        /// </summary>
        public float MoveDuration = Constants.MOVE_DURATION;
        /// <summary>
        /// After StartMove this is the same List object as movableNode.Path, so the RemoveAt calls
        /// during the move also empty that MovableNode's path.
        /// </summary>
        private List<Node> listPath = new List<Node>();

        private float JumpAniDuration;

        private string currentAniName = string.Empty;

        private HUDLabel hudChildNum;

        private GameObject uiScore;
        private Animation aniScore;
        private UILabel lbScore;

        private GameObject shadow;

        public bool Stealth { get; private set; }
        /// <summary>
        /// Set from the divided turn value in SetStealth(int); the parameterless SetStealth and
        /// EndStealth leave it untouched.
        /// </summary>
        public int RemainStealthTurn { get; private set; }

        /// <summary>
        /// Any positive value makes IsNoMovement report true. SetNoMovement sets it, and
        /// EndNoMovement and BackToRoot clear it.
        /// </summary>
        private int remainNoMovementTurn;
        private ParticleSystem psDefence;

        /// <summary>
        /// A positive value makes IsInvincible true; SetDefenceACS writes it.
        /// </summary>
        public int RemainDefenceACSTurn { get; private set; }
        private ParticleSystem psNoUseSkill;

        public SkillTable.Base.Param ParamSkill { get; private set; }
        /// <summary>
        /// Copied from the skill row's CostMana in Setup; IsActivateSkill refuses the skill while
        /// Owner.Mana is below it.
        /// </summary>
        public int SkillMana { get; private set; }
        /// <summary>
        /// Set to 3 by every UseSkill that passes its cooldown check, counted down by
        /// CheckSkillCoolTime, and overwritten by SetSkillCoolTime.
        /// </summary>
        public int SkillCoolTime { get; private set; }

        private List<Pawn> listTargetPawn;
        private Pawn targetPawn;
        /// <summary>
        /// The pawn that applied the current no-movement status. SetNoMovement overwrites it on
        /// every call, including the call that ends the status.
        /// </summary>
        private Pawn attackerPawn;

        /// <summary>
        /// Emission colour read from mainRenderer's material in Setup when the shader exposes
        /// _Emission; otherwise it keeps the default value.
        /// </summary>
        private Color colorInitialEmissive;

        /// <summary>
        /// Created in CreateFlag. Its count shows 1 for a solo piece and the carriage size for a
        /// Parent, and SetState, AllRendererEnable, Win and Lose hide it.
        /// </summary>
        private PawnFlag flag;

        /// <summary>
        /// The frozen-in-place particle effect. Jumps re-parent it so it travels with the piece,
        /// and StopIceHolding detaches, stops and forgets it.
        /// </summary>
        public ParticleSystem psIceHolding;
        /// <summary>
        /// Set while a jump is carrying the origin main pawn's ice effect rather than this piece's
        /// own, so the jump's completion handler releases the right one.
        /// </summary>
        private bool iceHoldingMoveOnMainPawn = false;

        private ParticleSystem psWaitingOnBoard;

        private ParticleSystem effTarget;
        private ParticleSystem effActiveSkill;

        [HideInInspector]
        public GameObject goTeamNode;

        /// <summary>
        /// Caches components and resets every status counter. Bounds is read once from the collider
        /// and never refreshed.
        /// </summary>
        private void Awake()
        {
            transform = GetComponent<Transform>();

            allRenderer = GetComponentsInChildren<Renderer>();
            rendererEffMyPos = effMyPos.GetComponent<Renderer>();

            Bounds = GetComponent<BoxCollider>().bounds;

            State = eState.None;
            CombineState = eCombineState.None;

            Stealth = false;
            RemainStealthTurn = 0;

            remainNoMovementTurn = 0;
            RemainDefenceACSTurn = 0;
        }

        /// <summary>
        /// The child-count label is parented to the UI root, not to this piece, so disabling the
        /// piece does not hide it on its own.
        /// </summary>
        private void OnDisable()
        {
            if (hudChildNum != null)
                hudChildNum.Active(false);
        }

        // tk2d Event
        private void AnimationEvent(tk2dSpriteAnimator ani, tk2dSpriteAnimationClip clip, int frameId)
        {
            // The current frame's eventInfo string selects the callback. "Attack" hands the attack
            // to the owner, "Hit" reports the hit by this piece's Index, and other strings do
            // nothing.
            string eventInfo = clip.frames[frameId].eventInfo;
            switch (eventInfo)
            {
                case "Attack":
                    Owner.OnAttack(this);
                    break;
                case "Hit":
                    Owner.OnUnderAttack(this.Index);
                    break;
            }
        }

        /// <summary>
        /// Builds the team marker under the piece and tints the marker and every child particle
        /// system with the team colour. A white team colour means "none" and is replaced by the
        /// fixed blue.
        /// </summary>
        private void CreatePointer()
        {
            GameObject go = MonoSingleton<ResourceMgr>.Instance.Instantiate("Prefab/Effect/Pawn/TeamNode.prefab");
            if (go != null)
            {
                go.transform.SetParent(transform);
                Helper.InitialTransform(go, new Vector3(0f, 0.01f, 0f), Quaternion.identity, Vector3.one);
                pointer = go.GetComponent<ParticleSystem>();

                if (color == Color.white)
                {
                    pointer.startColor = new Color(0.13f, 0.43f, 0.65f);    // blue
                }
                else
                {
                    pointer.startColor = color;
                }

                // 자식 파티클들에게도 동일한 색을 씌워준다
                ParticleSystem[] pss = go.GetComponentsInChildren<ParticleSystem>();
                for (int i = 0; i < pss.Length; ++i)
                {
                    if (color == Color.white)
                    {
                        pss[i].startColor = new Color(0.13f, 0.43f, 0.65f);    // blue
                    }
                    else
                    {
                        pss[i].startColor = color;
                    }
                }

                goTeamNode = go;
            }
        }

        /// <summary>
        /// Creates the stealth effect under the piece and leaves it hidden, then creates the target
        /// and active-skill selection effects. The selection effects are not parented here;
        /// ShowEffTarget and ShowEffActiveSkill place them by world position each time.
        /// </summary>
        private void CreateStealthEffect()
        {
            GameObject go = MonoSingleton<ResourceMgr>.Instance.Instantiate("Prefab/Effect/Pawn/FX_Hiding_New.prefab");
            if (go != null)
            {
                go.transform.SetParent(transform);
                Helper.InitialTransform(go, Vector3.zero, Quaternion.identity, Vector3.one);

                psStealth = go.GetComponent<ParticleSystem>();
                PlayStealthEffect(false);
            }

            go = MonoSingleton<ResourceMgr>.Instance.Instantiate("Prefab/Effect/Pawn/FX_Select_Target.prefab", true);
            if (go != null)
            {
                effTarget = go.GetComponent<ParticleSystem>();
                // If the target prefab has no ParticleSystem, the method returns here and the
                // active-skill effect is never created.
                if (effTarget == null)
                    return;
            }

            go = MonoSingleton<ResourceMgr>.Instance.Instantiate("Prefab/Effect/Pawn/FX_Select_Buff.prefab", true);
            if (go != null)
            {
                effActiveSkill = go.GetComponent<ParticleSystem>();
                if (effActiveSkill == null)
                    return;
            }
        }

        /// <summary>
        /// Binds the piece to its owner, character row and status row, and puts it on the start
        /// position and the root node. The animation events load first, so later animations find
        /// their data.
        /// </summary>
        public void Setup(Player owner, int index, Color color, CharacterTable.Base.Param param, CharacterTable.CharacterStatus.Param paramStatus)
        {
            Index = index;
            Param = param;
            CharacterID = param.Index;
            Owner = owner;
            this.color = color;
            IconName = param.Icon;
            this.paramStatus = paramStatus;
            Grade = param.Grade;

            SetupAniEvent(param);

            transform.localPosition = MonoSingleton<Board>.Instance.GetStartPos();
            // The 45° yaw is the resting facing; Attack turns to -45° and EndAttack and BackToRoot
            // turn back to 45°.
            transform.localRotation = Quaternion.Euler(0f, 45f, 0f);

            // The HUD label and score widget live under the UI root, so they are positioned in UI
            // space rather than following the piece's transform.
            hudChildNum = MonoSingleton<ResourceMgr>.Instance.Instantiate<HUDLabel>("Prefab/UI/Scene/Play/UIPawnChildNum.prefab", true);
            hudChildNum.transform.SetParent(MonoSingleton<UIMgr>.Instance.UIRoot.transform);
            hudChildNum.Parent = gameObject;
            Helper.InitialTransform(hudChildNum.gameObject);

            uiScore = MonoSingleton<ResourceMgr>.Instance.Instantiate("Prefab/UI/Scene/Play/UIScore.prefab", true);
            uiScore.transform.SetParent(MonoSingleton<UIMgr>.Instance.UIRoot.transform);
            Helper.InitialTransform(uiScore);
            aniScore = uiScore.GetComponentInChildren<Animation>();
            lbScore = uiScore.GetComponentInChildren<UILabel>();

            // Only the node links are reset here; Pos keeps its previous value until the first hop
            // or an explicit placement writes it.
            positionData.Init();

            ParamSkill = MonoSingleton<GameMgr>.Instance.GameTableData.SkillData.FindBase(param.Skill);
            // Without a skill row the method stops here, so the projectile, flag, pointer, stealth
            // and selection effects and the shadow are not created and the emission colour is not
            // read.
            if (ParamSkill == null)
            {
                return;
            }

            skillIconAtlasName = ParamSkill.AtlasName;
            skillIconName = ParamSkill.SkillIcon;
            SkillMana = ParamSkill.CostMana;

            projectile = MonoSingleton<ResourceMgr>.Instance.Instantiate<ProjectileController>("Prefab/Play/Projectile.prefab", true);
            Helper.SetLayer(projectile.gameObject, 13, true);
            // Parented to the piece so it starts from the piece's space; Fire then drives it from
            // the main pawn's center toward the target.
            projectile.gameObject.transform.SetParent(this.transform);

            Helper.InitialTransform(projectile.gameObject);

            CreateFlag();

            CreatePointer();

            CreateStealthEffect();

            shadow = MonoSingleton<ResourceMgr>.Instance.Instantiate("Prefab/Pawn/Cha_Shadow.prefab");
            if (shadow != null)
            {
                shadow.transform.SetParent(transform);
                Helper.InitialTransform(shadow, new Vector3(0f, 0.004f, 0f), Quaternion.Euler(-90f, 0f, 0f), Vector3.one * 0.5f);
            }

            // Accessing Renderer.material gives this renderer its own material instance, so the
            // colour read here belongs to this piece only.
            if (mainRenderer != null && mainRenderer.material.HasProperty("_Emission"))
            {
                colorInitialEmissive = mainRenderer.material.GetColor("_Emission");
            }

            JumpAniDuration = 0;
        }

        /// <summary>
        /// Creates the flag under the piece, initialises it with the owner's Index and shows a
        /// count of 1, the solo value.
        /// </summary>
        private void CreateFlag()
        {
            GameObject go = MonoSingleton<ResourceMgr>.Instance.Instantiate("Prefab/Play/Flag/Flag_Default.prefab");
            if (go != null)
            {
                go.transform.SetParent(transform);
                Helper.InitialTransform(go);

                flag = go.GetComponent<PawnFlag>();
                flag.Init(Owner.Index);
                flag.ShowFlag(1);
            }
        }

        /// <summary>
        /// Strips the model name's extension through Helper.DeleteExt by reference and loads
        /// "&lt;model&gt;.json" from the "prefab" bundle. With no AniEvent child or no asset found,
        /// no event file is loaded.
        /// </summary>
        public void SetupAniEvent(CharacterTable.Base.Param param)
        {
            CharacterID = param.Index;

            string modelName = param.Model;
            Helper.DeleteExt(ref modelName);

            aniEvent = GetComponentInChildren<AniEvent>();
            if (aniEvent != null)
            {
                UnityEngine.Object aniData = MonoSingleton<ResourceMgr>.Instance.LoadFromAssetBundle("prefab", modelName + ".json");
                if (aniData != null)
                {
                    TextAsset textAsset = aniData as TextAsset;
                    aniEvent.LoadEventFile(textAsset);
                }
            }
        }

        /// <summary>
        /// Only alpha changes: 0.5 when transparent and 1 otherwise. RGB is forced to white, which
        /// replaces any tint held in _Color.
        /// </summary>
        public void SetTransparent(bool transparent)
        {
            if (mainRenderer == null)
            {
                return;
            }

            if (transparent == false)
            {
                mainRenderer.material.SetColor("_Color", new Color(1f, 1f, 1f, 1f));
            }
            else
            {
                mainRenderer.material.SetColor("_Color", new Color(1f, 1f, 1f, 0.5f));
            }
        }

        /// <summary>
        /// Only stores the carriage; combine roles are set by SetAsParent, SetAsChild and
        /// SetAsSolo.
        /// </summary>
        public void SetCarriage(Carriage carriage)
        {
            MyCarriage = carriage;
        }

        /// <summary>
        /// Re-parents the foothold onto this piece 0.07 above its origin and hides it; BackToRoot
        /// later resets its flip.
        /// </summary>
        public void SetFoothold(Foothold foothold)
        {
            this.foothold = foothold;
            foothold.transform.SetParent(transform);
            Helper.InitialTransform(foothold.gameObject, new Vector3(0f, 0.07f, 0f), Quaternion.identity, Vector3.one);
            foothold.gameObject.SetActive(false);
        }

        /// <summary>
        /// A Complete piece can be hidden but not shown again through here. Showing the piece
        /// restarts Idle unless playAnim is false.
        /// </summary>
        public void Active(bool active, bool playAnim = true)
        {
            if (active == true && State == eState.Complete)
            {
                return;
            }

            gameObject.SetActive(active);

            if (active == true && playAnim)
            {
                aniEvent.PlayAni(eAnimation.Idle);
            }
        }

        public bool IsActive()
        {
            return gameObject.activeSelf;
        }

        /// <summary>
        /// A Child, a completed piece or one with no-movement turns left is immobile whatever
        /// checkActive says; checkActive additionally treats an inactive object as immobile.
        /// </summary>
        public bool IsNoMovement(bool checkActive)
        {
            if (CombineState == eCombineState.Child || State == eState.Complete || remainNoMovementTurn > 0)
            {
                return true;
            }

            if (checkActive == true && IsActive() == false)
            {
                return true;
            }

            return false;
        }

        public bool IsComplete()
        {
            if (State == eState.Complete)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Once Complete, every later call is ignored, including a repeated Complete, so
        /// flag.Hide(Index) runs only on the first transition into Complete.
        /// </summary>
        public void SetState(eState state)
        {
            if (State == eState.Complete)
            {
                return;
            }

            if (state == eState.Complete)
            {
                flag.Hide(Index);
            }

            State = state;
        }

        /// <summary>
        /// Coroutine that waits the given length and then sends this piece's UI card to its final
        /// place. A Child sends its card from the origin main pawn's position without the
        /// completion effect; otherwise "CompletePawn{n}" plays with n = Owner.Index + 1, so index
        /// 0 gives "CompletePawn1". The card coroutine runs on Owner because Active(false) at the
        /// end deactivates this object, and Unity stops coroutines on a deactivated GameObject.
        /// </summary>
        public System.Collections.IEnumerator CompletePawnCard(float length)
        {
            yield return new WaitForSeconds(length);

            // card
            if (CombineState == eCombineState.Child)
            {
                Owner.StartCoroutine(SetUIPawnCardPosition(this, MyCarriage.OriginMainPawn.transform.localPosition, false));
            }
            else
            {
                string effName = string.Format("CompletePawn{0}", Owner.Index + 1);

                MonoSingleton<EffectMgr>.Instance.Play(effName, GetPos());

                Owner.GetUIPlayerInfo().PlayEffComplete(Index);

                Owner.StartCoroutine(SetUIPawnCardPosition(this, transform.localPosition, true));
            }

            Active(false);
        }

        /// <summary>
        /// Puts the position marker one sorting step above the given depth; for example, a depth of
        /// 4 gives a sortingOrder of 5.
        /// </summary>
        public void SetDepth(int depth)
        {
            rendererEffMyPos.sortingOrder = depth + 1;
        }

        /// <summary>
        /// A Child reads the origin main pawn's positionData directly, so the answer comes from
        /// whoever carries it.
        /// </summary>
        public Node GetCurNode()
        {
            if (positionData == null)
                return null;

            if (CombineState == eCombineState.Child)
            {
                return MyCarriage.OriginMainPawn.positionData.CurNode;
            }
            else
            {
                return positionData.CurNode;
            }
        }

        /// <summary>
        /// Returns -1 when no node is found. For a Child it goes through
        /// OriginMainPawn.GetCurNode().
        /// </summary>
        public int GetCurNodeId()
        {
            Node curNode;

            if (CombineState == eCombineState.Child)
            {
                curNode = MyCarriage.OriginMainPawn.GetCurNode();
            }
            else
            {
                curNode = GetCurNode();
            }

            if (curNode == null)
            {
                return -1;
            }

            return curNode.id;
        }

        public Node GetPrevNode()
        {
            if (positionData == null)
                return null;

            return positionData.PrevNode;
        }

        public bool IsPrevNodeNull()
        {
            if (positionData.PrevNode == null)
                return true;

            return false;
        }

        public Node GetChooseCenterNode()
        {
            if (positionData == null)
                return null;

            return positionData.ChooseCenterNode;
        }

        public bool IsChooseCenterNodeNull()
        {
            if (positionData.ChooseCenterNode == null)
                return true;

            return false;
        }

        /// <summary>
        /// Uses this piece's own CurNode even for a Child, unlike GetCurNode.
        /// </summary>
        public List<Pawn> GetAllPawnOnCurNode()
        {
            if (positionData == null)
                return null;

            return positionData.CurNode.GetAllPawnOnNode();
        }

        public sPositionData GetPositionData()
        {
            return positionData;
        }

        public List<Node> GetListPath()
        {
            return listPath;
        }

        /// <summary>
        /// Local position; several effects add this to an EffectMgr local offset to get their spawn
        /// point.
        /// </summary>
        public Vector3 GetPos()
        {
            return transform.localPosition;
        }

        /// <summary>
        /// Half the collider's top height above the local origin; with Bounds.max.y = 2 the result
        /// is raised by 1.
        /// </summary>
        public Vector3 GetCenterPos()
        {
            Vector3 pos = transform.localPosition;
            pos.y += Bounds.max.y * 0.5f;

            return pos;
        }

        /// <summary>
        /// Raises by max.y plus half of min.y. With max.y = 2 and min.y = 0 the result is raised by
        /// 2; with min.y = -0.2 it is raised by 1.9.
        /// </summary>
        public Vector3 GetHeadPos()
        {
            Vector3 pos = transform.localPosition;
            pos.y += Bounds.max.y + (Bounds.min.y * 0.5f);

            return pos;
        }

        /// <summary>
        /// Lowers by 40% of max.y; with max.y = 2 the result is 0.8 below the local origin.
        /// </summary>
        public Vector3 GetFootPos()
        {
            Vector3 pos = transform.localPosition;
            pos.y -= Bounds.max.y * 0.4f;

            return pos;
        }

        /// <summary>
        /// The logical position jumps straight to curNodeId before any hop plays, and
        /// movableNode.Path only drives the animation. The path needs at least one entry. Its first
        /// entry is not hopped to; it becomes curPrevNode, and the hops start at the second entry.
        /// For a path [3,4,5,6] the piece hops to 4, 5 and 6, and PrevNode ends as node 3.
        /// </summary>
        public void StartMove(MovableNode movableNode, int curNodeId)
        {
            // A piece leaving the start (no previous node, or current node id 0) gets the poison
            // marker reattached if its owner still has no-use-skill turns left.
            if (IsPrevNodeNull() || GetCurNodeId() == 0)
            {
                if (Owner.RemainNoUseSkill > 0)
                {
                    psNoUseSkill = MonoSingleton<EffectMgr>.Instance.AttachPlay("Poison", transform, new Vector3(0.2f, 0.7f, 0f), false);
                }
            }

            Node node = MonoSingleton<Board>.Instance.GetNodeById(curNodeId);

            // During the move PrevNode is the departure node; EndMove reads it there before
            // replacing it with curPrevNode.
            positionData.PrevNode = positionData.CurNode;
            positionData.PrevNode.DeletePawn(this);

            if (node.chooseCenterPath)
            {
                positionData.ChooseCenterNode = node;
            }

            positionData.CurNode = node;
            positionData.CurNode.AddPawn(this);

            listPath = movableNode.Path;

            destNode = listPath[listPath.Count - 1];
            curPrevNode = listPath[0];

            CurDestNode = listPath[0];
            listPath.RemoveAt(0);

            SetState(eState.Moving);

            MoveToNextNode(true);
        }

        /// <summary>
        /// Pops the next path node and hops to it; both branches start the hop, and only the first
        /// hop of a move plays Jump_Start first when that animation exists. An empty path ends the
        /// move.
        /// </summary>
        private void MoveToNextNode(bool first)
        {
            if (listPath.Count == 0)
            {
                EndMove();
                return;
            }

            CurDestNode = listPath[0];
            listPath.RemoveAt(0);

            MoveDuration = Constants.MOVE_DURATION;

            if (first && aniEvent.HasAni(eAnimation.Jump_Start) == true)
            {
                aniEvent.PlayAni(eAnimation.Jump_Start);
                StartJump();
            }
            else
            {
                StartJump();
            }
        }

        /// <summary>
        /// MoveToNextNode has already popped this hop's node, so an empty list means this is the
        /// last hop and Jump_End is queued. The tween's completion records Pos, plays the node's
        /// scale animation and chains the next hop.
        /// </summary>
        public void StartJump()
        {
            if (listPath.Count == 0 && aniEvent.HasAni(eAnimation.Jump_End) == true)
            {
                aniEvent.PlayAni(eAnimation.Jump_End);
            }

            transform.DOLocalJump(CurDestNode.GetPosition(), 1f, 1, MoveDuration, false)
                .SetEase(Ease.Linear)
                .OnComplete(() =>
                {
                    SoundManager.Instance.PlayOnce("footsteps", 1f);

                    positionData.Pos = transform.localPosition;

                    CurDestNode.PlayScaleAni();

                    MoveToNextNode(false);
                });
        }

        /// <summary>
        /// The skill unlock test runs before PrevNode is replaced: it needs a local owner, a move
        /// that departed from node id 0, and a destination without a mine.
        /// </summary>
        private void EndMove()
        {
            listPath.Clear();

            if (Owner.IsMine && positionData.PrevNode.id == 0 && !positionData.CurNode.MineOn)
            {
                Owner.PlayUnLockSkill(Index);
            }

            positionData.PrevNode = curPrevNode;

            SetState(eState.EndMove);

            Owner.HideMovableNode();

            MonoSingleton<Board>.Instance.rootNode.ShowGoal(false);
        }

        /// <summary>
        /// Only the listed current node ids change ChooseCenterNode; at any other node the field
        /// keeps its value.
        /// </summary>
        public void FixChooseCenterNode()
        {
            if (positionData.CurNode.id == 23 || positionData.CurNode.id == 24)
            {// 2번 중앙 갈림길
                positionData.ChooseCenterNode = MonoSingleton<Board>.Instance.GetNodeById(10);
            }
            else if (positionData.CurNode.id == 21 || positionData.CurNode.id == 22)
            {// 1번 중앙 갈림길
                positionData.ChooseCenterNode = MonoSingleton<Board>.Instance.GetNodeById(5);
            }
        }

        /// <summary>
        /// allRenderer misses objects instantiated after Awake, so the flag and team pointer are
        /// switched by their own calls. The flag is restored rather than re-shown with a count.
        /// </summary>
        private void AllRendererEnable(bool enable)
        {
            for (int i = 0; i < allRenderer.Length; ++i)
            {
                allRenderer[i].enabled = enable;
            }

            if (enable == false)
            {
                flag.Hide();
                goTeamNode.SetActive(enable);
            }
            else
            {
                flag.Restore();
                goTeamNode.SetActive(enable);
            }
        }

        /// <summary>
        /// The logical move happens at once and registers MyCarriage.OriginMainPawn rather than
        /// this piece on the nodes, so MyCarriage must be set. The start effect and its delay come
        /// from this piece's row for a self-cast (null or this as caster) and from the caster's row
        /// otherwise.
        /// </summary>
        public void JumpToNode(int nodeId, bool bySkill, Pawn usingSkillPawn = null)
        {
            Node destNode = MonoSingleton<Board>.Instance.GetNodeById(nodeId);
            if (destNode == null)
            {
                return;
            }

            positionData.PrevNode = positionData.CurNode;
            positionData.PrevNode.ShowSpring(false);
            positionData.PrevNode.DeletePawn(MyCarriage.OriginMainPawn);
            if (destNode.chooseCenterPath)
            {
                positionData.ChooseCenterNode = destNode;
            }

            positionData.CurNode = destNode;
            positionData.CurNode.AddPawn(MyCarriage.OriginMainPawn);

            float startDelay = 0f;
            if (bySkill)
            {
                // 자신한테 쓰이는 스킬은 무조건 MoveStart 에서 나간다
                if (usingSkillPawn == null || usingSkillPawn == this)
                {
                    MonoSingleton<EffectMgr>.Instance.Play(Param.SkillMoveStart, MonoSingleton<EffectMgr>.Instance.GetLocalPos(Param.SkillMoveStart) + transform.localPosition);

                    startDelay = Param.SkillMoveStartDelay;
                }
                else
                {
                    MonoSingleton<EffectMgr>.Instance.Play(usingSkillPawn.Param.SkillTargetStart, MonoSingleton<EffectMgr>.Instance.GetLocalPos(usingSkillPawn.Param.SkillTargetStart) + transform.localPosition);

                    startDelay = usingSkillPawn.Param.SkillTargetStartDelay;
                }
            }

            StartCoroutine(StartJumpToNode(startDelay, destNode, bySkill, usingSkillPawn));
        }

        /// <summary>
        /// Coroutine that, after the start delay, optionally hides the renderers for the skill and
        /// re-parents the ice effect onto this piece so it rides the jump. It prefers this piece's
        /// own effect and falls back to the origin main pawn's. A reverse-jump skill uses power -5,
        /// which bends DOTween's arc downward, instead of 2.
        /// </summary>
        private System.Collections.IEnumerator StartJumpToNode(float delay, Node node, bool bySkill, Pawn usingSkillPawn)
        {
            yield return new WaitForSeconds(delay);

            if (bySkill)
            {
                if (Param.HideUsingSkill == 1)
                {
                    AllRendererEnable(false);
                }
            }

            iceHoldingMoveOnMainPawn = false;

            if (psIceHolding != null)
            {
                psIceHolding.transform.SetParent(transform);
                Helper.InitialTransform(psIceHolding.gameObject, Vector3.zero, psIceHolding.transform.localRotation, Vector3.one);
            }
            else if (MyCarriage != null && MyCarriage.OriginMainPawn.psIceHolding != null)
            {
                iceHoldingMoveOnMainPawn = true;

                MyCarriage.OriginMainPawn.psIceHolding.transform.SetParent(transform);
                Helper.InitialTransform(MyCarriage.OriginMainPawn.psIceHolding.gameObject, Vector3.zero, MyCarriage.OriginMainPawn.psIceHolding.transform.localRotation, Vector3.one);
            }

            float jumpPower = 2f;

            if (bySkill)
            {
                if (Param.SkillJumpReverse == 1)
                {
                    jumpPower = -5f;
                }
            }

            transform.DOLocalJump(node.GetPosition(), jumpPower, 1, 0.7f, false)
                .SetEase(Ease.Linear)
                .OnComplete(() =>
                {
                    // On landing the piece snaps exactly to the node position. A skill jump ends
                    // the caster's skill (this owner for a self-cast, otherwise the caster's
                    // owner) and drops the ice effect at the new spot; a plain jump only unlocks
                    // the server.
                    FixChooseCenterNode();

                    Vector3 pos = node.GetPosition();
                    transform.localPosition = pos;
                    positionData.Pos = pos;

                    if (bySkill)
                    {
                        CameraController.Instance.ZoomOut();

                        if (Param.HideUsingSkill == 1)
                        {
                            AllRendererEnable(true);
                        }

                        if (usingSkillPawn == null || usingSkillPawn == this)
                        {
                            MonoSingleton<EffectMgr>.Instance.Play(Param.SkillMoveEnd, MonoSingleton<EffectMgr>.Instance.GetLocalPos(Param.SkillMoveEnd) + transform.localPosition);
                            Owner.EndUseSkill();
                        }
                        else
                        {
                            MonoSingleton<EffectMgr>.Instance.Play(usingSkillPawn.Param.SkillTargetEnd, MonoSingleton<EffectMgr>.Instance.GetLocalPos(usingSkillPawn.Param.SkillTargetEnd) + transform.localPosition);
                            usingSkillPawn.Owner.EndUseSkill();
                        }

                        if (psIceHolding != null)
                        {
                            psIceHolding.transform.SetParent(null);
                            psIceHolding.Play();
                        }
                        else if (iceHoldingMoveOnMainPawn && MyCarriage != null && MyCarriage.OriginMainPawn.psIceHolding != null)
                        {
                            MyCarriage.OriginMainPawn.psIceHolding.transform.SetParent(null);
                            MyCarriage.OriginMainPawn.psIceHolding.Play();
                        }
                    }
                    else
                    {
                        ServerProxyMgr.Instance.GameServerUnlock();
                    }
                });
        }

        /// <summary>
        /// Jumps this piece onto the parent's local position and joins the parent's carriage on
        /// landing. The UI refresh and skill unlock happen before the jump, and the ice effect is
        /// carried along like in StartJumpToNode.
        /// </summary>
        private void JumpToParentPawn(Pawn parentPawn, Pawn usingSkillPawn, Player parentPawnOwner)
        {
            if (usingSkillPawn != null && string.IsNullOrEmpty(usingSkillPawn.Param.SkillTargetStart) == false)
            {
                MonoSingleton<EffectMgr>.Instance.Play(usingSkillPawn.Param.SkillTargetStart, GetPos());
            }

            Owner.GetUIPlayerInfo().UpdatePlayerInfo(false, false);

            Owner.PlayUnLockSkill(Index);

            iceHoldingMoveOnMainPawn = false;

            if (psIceHolding != null)
            {
                psIceHolding.transform.SetParent(transform);
                Helper.InitialTransform(psIceHolding.gameObject, Vector3.zero, psIceHolding.transform.localRotation, Vector3.one);
            }
            else if (MyCarriage != null && MyCarriage.OriginMainPawn.psIceHolding != null)
            {
                iceHoldingMoveOnMainPawn = true;

                MyCarriage.OriginMainPawn.psIceHolding.transform.SetParent(transform);
                Helper.InitialTransform(MyCarriage.OriginMainPawn.psIceHolding.gameObject, Vector3.zero, MyCarriage.OriginMainPawn.psIceHolding.transform.localRotation, Vector3.one);
            }

            transform.DOLocalJump(parentPawn.transform.localPosition, 2f, 1, 0.7f, false)
                .SetEase(Ease.Linear)
                .OnComplete(() =>
                {
                    if (psIceHolding != null)
                    {
                        psIceHolding.transform.SetParent(null);
                        psIceHolding.Play();
                    }
                    else if (iceHoldingMoveOnMainPawn && MyCarriage != null && MyCarriage.OriginMainPawn.psIceHolding != null)
                    {
                        MyCarriage.OriginMainPawn.psIceHolding.transform.SetParent(null);
                        MyCarriage.OriginMainPawn.psIceHolding.Play();
                    }

                    CameraController.Instance.ZoomOut();

                    // Joining happens only after the tween lands, so the piece is not added to the
                    // carriage while it is still in the air.
                    parentPawn.MyCarriage.AddPawn(parentPawn.MyCarriage.OriginMainPawn, this);

                    parentPawnOwner.EndUseSkill();
                });
        }

        /// <summary>
        /// A Child with no ParentPawn returns before the reset, so it stays Child. A Child that has
        /// a parent is placed at the parent's position and shown before it becomes None.
        /// </summary>
        public void SetAsSolo()
        {
            if (CombineState == eCombineState.Child)
            {
                if (ParentPawn == null)
                {
                    return;
                }

                transform.position = ParentPawn.GetPos();
                Active(true);
            }

            CombineState = eCombineState.None;

            flag.ShowFlag(1);
        }

        /// <summary>
        /// Needs MyCarriage to be set, because the flag shows that carriage's current pawn count.
        /// </summary>
        public void SetAsParent()
        {
            CombineState = eCombineState.Parent;
            flag.ShowFlag(MyCarriage.GetPawnCount());
        }

        /// <summary>
        /// The carriage is stored before ParentPawn is read from it. The piece leaves its node
        /// because node membership is tracked through the main pawn, and it is then hidden along
        /// with its UI pawn.
        /// </summary>
        public void SetAsChild(Carriage carriage)
        {
            CombineState = eCombineState.Child;
            SetCarriage(carriage);
            ParentPawn = carriage.OriginMainPawn;
            positionData.CurNode.DeletePawn(this);

            Owner.ShowUIPawn(Index, false);

            Active(false);
        }

        public void SetFlagCount(int count)
        {
            flag.ShowFlag(count);
        }

        /// <summary>
        /// Returns the piece to the start node and clears every status. It assigns State directly,
        /// bypassing SetState, so it is how a Complete piece is reset. The no-use-skill effect ends
        /// only once the owner's counter has run out, since that counter belongs to the Player. The
        /// piece ends up hidden.
        /// </summary>
        public void BackToRoot()
        {
            MyCarriage = null;

            State = eState.None;

            CombineState = eCombineState.None;

            positionData.CurNode = MonoSingleton<Board>.Instance.rootNode;
            positionData.PrevNode = null;
            positionData.ChooseCenterNode = null;
            Vector3 pos = MonoSingleton<Board>.Instance.GetStartPos();
            transform.position = pos;
            positionData.Pos = pos;

            transform.localRotation = Quaternion.Euler(0f, 45f, 0f);

            if (foothold != null)
                foothold.FlipX(false);

            EndStealth();
            EndNoMovement();
            EndDefenceACS();
            if (Owner != null)
            {
                if (Owner.RemainNoUseSkill <= 0)
                {
                    EndNoUseSkill();
                }
            }

            if (flag != null)
            {
                flag.ShowFlag(1);
            }

            aniEvent.InitTransform(true);

            Active(false);
        }

        /// <summary>
        /// The node performs the mine handling; deminingOnly is passed on unchanged.
        /// </summary>
        public void StepOnMine(bool deminingOnly)
        {
            positionData.CurNode.StepOnMine(this, deminingOnly);
        }

        /// <summary>
        /// Returns the Win animation's length. With endGame set it returns every "Poison" effect to
        /// the pool, which affects all pieces and not just this one.
        /// </summary>
        public float Win(bool endGame)
        {
            if (flag != null)
            {
                flag.Hide();
            }

            if (endGame == true)
            {
                MonoSingleton<EffectMgr>.Instance.ReturnAllObjsToPool("Poison");
            }

            StopIceHolding();

            return aniEvent.PlayAni(eAnimation.Win);
        }

        /// <summary>
        /// Unlike Win, this always returns every "Poison" effect to the pool.
        /// </summary>
        public void Lose()
        {
            if (flag != null)
            {
                flag.Hide();
            }

            MonoSingleton<EffectMgr>.Instance.ReturnAllObjsToPool("Poison");

            StopIceHolding();

            aniEvent.PlayAni(eAnimation.Lose);
        }

        /// <summary>
        /// A call while Win is still playing does nothing. CancelInvoke drops every pending Invoke
        /// on this behaviour, including an earlier EndLobbySelectAnim, before the new one is
        /// scheduled for the animation's length.
        /// </summary>
        public void PlayLobbySelectAnim()
        {
            eAnimation ani = eAnimation.Win;

            if (aniEvent.IsCurrentAniPlaying(ani) == true)
            {
                return;
            }

            CancelInvoke();
            float timeAni = aniEvent.PlayAni(ani);
            Invoke("EndLobbySelectAnim", timeAni);
        }

        private void EndLobbySelectAnim()
        {
            aniEvent.PlayAni(eAnimation.Idle);
        }

        /// <summary>
        /// Saved at the start of Attack so EndAttack can hop back to exactly where the piece stood.
        /// </summary>
        private Vector3 beforeAttackPos = Vector3.zero;
        /// <summary>
        /// Hops 1.1 units along transform.right, which is read before the yaw changes to -45°, then
        /// plays the attack on landing. CheckEndAttack waits for the animation and EndAttack hops
        /// back.
        /// </summary>
        public void Attack()
        {
            State = eState.Attack;

            beforeAttackPos = transform.localPosition;
            Vector3 dest = beforeAttackPos + transform.right * 1.1f;
            transform.localRotation = Quaternion.Euler(0f, -45f, 0f);

            transform.DOLocalJump(dest, 0.25f, 1, 0.3f, false)
                .SetEase(Ease.Linear)
                .OnComplete(() =>
                {
                    FixChooseCenterNode();

                    StartAttackAni();
                });
        }

        private void StartAttackAni()
        {
            aniEvent.PlayAni(eAnimation.Attack);

            // Started by name, so StopCoroutine("CheckEndAttack") or the StopAllCoroutines in
            // ResetPawn can cancel it before EndAttack runs.
            StartCoroutine("CheckEndAttack");
        }

        /// <summary>
        /// Polls once per frame until the current animation stops, then hops back.
        /// </summary>
        private System.Collections.IEnumerator CheckEndAttack()
        {
            while (aniEvent.IsCurrentAniPlaying(false))
            {
                yield return null;
            }

            EndAttack();
        }

        /// <summary>
        /// The attack objects are hidden before the owner resolves the attack.
        /// </summary>
        public void EvtAttack()
        {
            ShowAtkObjs(false);

            Owner.OnAttack(this);
        }

        /// <summary>
        /// State returns to None and the facing to 45° only when the return hop lands, so the piece
        /// reports Attack until then.
        /// </summary>
        public void EndAttack()
        {
            float duration = 0.3f;

            transform.DOLocalJump(beforeAttackPos, 0.25f, 1, duration, false).SetEase(Ease.Linear).OnComplete(() =>
            {
                State = eState.None;
                transform.localRotation = Quaternion.Euler(0f, 45f, 0f);

                aniEvent.PlayAni(eAnimation.Idle);
            });
        }

        /// <summary>
        /// Returns the Hit animation's length so the caller can time the follow-up. OnHit later
        /// runs the stored callback once.
        /// </summary>
        public float Hit(Callback callback)
        {
            float timeAni = aniEvent.PlayAni(eAnimation.Hit);

            callbackAfterHit = callback;

            return timeAni;
        }

        /// <summary>
        /// Sends the UI cards home: every pawn in the carriage for a Parent, otherwise this piece
        /// alone, all from this piece's position. It then removes the piece from its node, lets the
        /// carriage handle the hit, and fires the pending hit callback once. The card coroutines
        /// run on Owner.
        /// </summary>
        public void OnHit()
        {
            Owner.GetUIPlayerInfo().PlayEffDie(Index);

            Vector3 pos = transform.localPosition;

            if (CombineState == eCombineState.Parent)
            {
                HashSet<Pawn>.Enumerator iterator = MyCarriage.GetPawnIterator().GetEnumerator();
                while (iterator.MoveNext())
                {
                    Owner.StartCoroutine(SetUIPawnCardPosition(iterator.Current, pos, false));
                }
            }
            else
            {
                Owner.StartCoroutine(SetUIPawnCardPosition(this, pos, false));
            }
            // delete my pawn from node
            positionData.CurNode.DeletePawn(this);

            MyCarriage.UnderAttack();

            if (callbackAfterHit != null)
            {
                callbackAfterHit.Invoke();
                callbackAfterHit = null;
            }

            Owner.UpdateSkillInfo();
        }

        /// <summary>
        /// Coroutine that delays the owner's card placement by 0.25 seconds.
        /// </summary>
        private System.Collections.IEnumerator SetUIPawnCardPosition(Pawn pawn, Vector3 pos, bool complete)
        {
            yield return new WaitForSeconds(0.25f);

            Owner.SetUIPawnCardPosition(pawn, pos, complete);
        }

        public void PlayStealthEffect(bool play)
        {
            if (psStealth != null)
            {
                psStealth.gameObject.SetActive(play);
            }
        }

        /// <summary>
        /// Any nonzero remainTurn turns stealth on. The turn count is divided by the player count
        /// with integer division: 7 with 2 players gives 3, with 4 players 1, and 3 with 4 players
        /// gives 0 while Stealth is still true. It also registers or unregisters the piece with
        /// every player through the scene.
        /// </summary>
        public void SetStealth(int remainTurn)
        {
            Stealth = remainTurn != 0 ? true : false;

            RemainStealthTurn = remainTurn / MonoSingleton<GameMgr>.Instance.GetPlayerCount();

            if (Stealth == true)
            {
                PlayStealthEffect(true);
                BasePlayScene.Instance.AddStealthPawnToAllPlayer(this);
            }
            else
            {
                PlayStealthEffect(false);
                BasePlayScene.Instance.DeleteStealthPawnToAllPlayer(this);
            }
        }

        /// <summary>
        /// Only sets the flag and effect; the turn counter and the scene's stealth registration are
        /// left as they are.
        /// </summary>
        public void SetStealth()
        {
            Stealth = true;
            PlayStealthEffect(true);
        }

        /// <summary>
        /// Clears the flag and effect without unregistering the piece from the scene or touching
        /// RemainStealthTurn.
        /// </summary>
        public void EndStealth()
        {
            Stealth = false;
            PlayStealthEffect(false);
        }

        /// <summary>
        /// Defers the move by one second through StartPositionChange. Passing a copy made with the
        /// sPositionData(Pawn) constructor keeps the values fixed even if the source pawn moves
        /// first.
        /// </summary>
        public void PositionChange(sPositionData positionData, bool showEff, string effName)
        {
            StartCoroutine(StartPositionChange(positionData, showEff, effName));
        }

        /// <summary>
        /// Coroutine that copies the current, previous and fork nodes and Pos from the source, but
        /// not Dir. It moves the origin main pawn's node registration, then hops and snaps to the
        /// exact destination.
        /// </summary>
        System.Collections.IEnumerator StartPositionChange(sPositionData positionData, bool showEff, string effName)
        {
            yield return new WaitForSeconds(1f);

            this.positionData.CurNode.DeletePawn(MyCarriage.OriginMainPawn);
            this.positionData.CurNode = positionData.CurNode;
            this.positionData.PrevNode = positionData.PrevNode;
            this.positionData.ChooseCenterNode = positionData.ChooseCenterNode;
            this.positionData.Pos = positionData.Pos;

            Vector3 destPos = new Vector3(this.positionData.Pos.x, this.positionData.Pos.y, this.positionData.Pos.z);

            this.positionData.CurNode.AddPawn(MyCarriage.OriginMainPawn);

            transform.DOLocalJump(destPos, 1f, 1, Constants.POSITION_CHANGE_DURATION, false)
                .SetEase(Ease.Linear)
                .OnComplete(() =>
                {
                    if (showEff && string.IsNullOrEmpty(effName) == false)
                    {
                        MonoSingleton<EffectMgr>.Instance.Play(effName, GetCenterPos());
                    }

                    transform.localPosition = destPos;
                });
        }

        /// <summary>
        /// Detaches the ice effect from the piece, stops it through EffectMgr and forgets it, so
        /// the next SetNoMovement creates a fresh one.
        /// </summary>
        private void StopIceHolding()
        {
            if (psIceHolding == null)
            {
                return;
            }

            psIceHolding.transform.SetParent(null);

            MonoSingleton<EffectMgr>.Instance.Stop(psIceHolding);
            psIceHolding = null;
        }

        /// <summary>
        /// A positive count with an attacker plays the attacker's target-start effect, creates a
        /// holding effect only if none exists, ends the attacker owner's skill, and unlocks the
        /// server after the start effect's main duration. Without an attacker any holding effect is
        /// replaced by "IceHolding". A zero or negative count unlocks the server, stops the holding
        /// effect and, when an attacker is passed in this same call, plays that attacker's end
        /// effect.
        /// </summary>
        public void SetNoMovement(int remainTurn, Pawn attacker)
        {
            remainNoMovementTurn = remainTurn;
            attackerPawn = attacker;

            if (remainTurn > 0)
            {
                if (attackerPawn != null)
                {
                    ParticleSystem ps = MonoSingleton<EffectMgr>.Instance.Play(attackerPawn.Param.SkillTargetStart, MonoSingleton<EffectMgr>.Instance.GetLocalPos(attackerPawn.Param.SkillTargetStart) + GetPos());

                    if (psIceHolding == null)
                    {
                        psIceHolding = MonoSingleton<EffectMgr>.Instance.Play(attackerPawn.Param.SkillTargetHolding, MonoSingleton<EffectMgr>.Instance.GetLocalPos(attackerPawn.Param.SkillTargetHolding) + GetPos(), true);
                    }

                    attacker.Owner.EndUseSkill(false);

                    BasePlayScene.Instance.StartCoroutine(BasePlayScene.Instance.DelayUnlock(ps.main.duration));
                }
                else
                {
                    StopIceHolding();

                    psIceHolding = MonoSingleton<EffectMgr>.Instance.Play("IceHolding", MonoSingleton<EffectMgr>.Instance.GetLocalPos("IceHolding") + GetPos(), true);
                }
            }
            else
            {
                ServerProxyMgr.Instance.GameServerUnlock();

                if (psIceHolding != null)
                {
                    psIceHolding.transform.SetParent(null);

                    MonoSingleton<EffectMgr>.Instance.Stop(psIceHolding);

                    psIceHolding = null;

                    if (attackerPawn != null)
                    {
                        MonoSingleton<EffectMgr>.Instance.Play(attackerPawn.Param.SkillTargetEnd, MonoSingleton<EffectMgr>.Instance.GetLocalPos(attackerPawn.Param.SkillTargetEnd) + GetPos());
                    }
                }
            }
        }

        /// <summary>
        /// Unlike SetNoMovement(0, ...), this neither unlocks the server nor plays an end effect.
        /// </summary>
        public void EndNoMovement()
        {
            remainNoMovementTurn = 0;
            StopIceHolding();
        }

        /// <summary>
        /// Stops any previous defence effect first, so only one stays attached.
        /// </summary>
        public void PlayEffDefence()
        {
            EndEffDefence();
            psDefence = MonoSingleton<EffectMgr>.Instance.AttachPlay("Defence", transform, Vector3.zero, false);
        }

        public void EndEffDefence()
        {
            if (psDefence != null)
            {
                MonoSingleton<EffectMgr>.Instance.Stop(psDefence);
                psDefence = null;
            }
        }

        /// <summary>
        /// The counter drives IsInvincible; the effect follows whether it is positive.
        /// </summary>
        public void SetDefenceACS(int remainTurn)
        {
            RemainDefenceACSTurn = remainTurn;

            if (remainTurn > 0)
            {
                PlayEffDefence();
            }
            else
            {
                EndEffDefence();
            }
        }

        /// <summary>
        /// Ends the defence: RemainDefenceACSTurn is reset and psDefence stopped and cleared.
        /// </summary>
        private void EndDefenceACS()
        {
            RemainDefenceACSTurn = 0;

            if (psDefence != null)
            {
                MonoSingleton<EffectMgr>.Instance.Stop(psDefence);
                psDefence = null;
            }
        }

        /// <summary>
        /// Attaches the poison marker at the same offset that StartMove uses and locks the skill on
        /// the owner's UI.
        /// </summary>
        public void SetNoUseSkill()
        {
            psNoUseSkill = MonoSingleton<EffectMgr>.Instance.AttachPlay("Poison", transform, new Vector3(0.2f, 0.7f, 0f), false);

            Owner.PlayLockSkill(Index, true);
        }

        /// <summary>
        /// When the skill is usable right now it unlocks at once; otherwise the lock animation runs
        /// in reverse. IsActivateSkill returns false while Owner.RemainNoUseSkill is positive, so
        /// that case takes the second branch.
        /// </summary>
        public void EndNoUseSkill()
        {
            if (IsActivateSkill())
            {
                Owner.UnlockSkillImmediate(Index);
            }
            else
            {
                Owner.PlayLockSkill(Index, false);
            }

            if (psNoUseSkill != null)
            {
                MonoSingleton<EffectMgr>.Instance.Stop(psNoUseSkill);
                psNoUseSkill = null;
            }
        }

        /// <summary>
        /// Team-blind check; the overload below lets same-team callers through.
        /// </summary>
        public bool IsInvincible()
        {
            if (RemainDefenceACSTurn > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same-team requests always get false, so only opponents are blocked by the defence turns.
        /// </summary>
        public bool IsInvincible(int teamIndex)
        {
            if (Owner.TeamIndex == teamIndex)
            {
                return false;
            }

            if (RemainDefenceACSTurn > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// An unknown id does nothing. Otherwise the piece is shown, placed and added to the node;
        /// PrevNode is left as it is, and the piece is not removed from its previous node.
        /// </summary>
        public void SetPosition(int nodeId)
        {
            Node destNode = MonoSingleton<Board>.Instance.GetNodeById(nodeId);

            if (destNode == null)
            {
                return;
            }

            Active(true);

            Vector3 pos = destNode.GetPosition();
            transform.localPosition = pos;
            positionData.Pos = pos;

            positionData.CurNode = destNode;
            destNode.AddPawn(this);
        }

        /// <summary>
        /// Copies CurNode and ChooseCenterNode and places the piece, but neither adds it to the
        /// node's pawn list nor copies PrevNode.
        /// </summary>
        public void SetPosition(sPositionData data)
        {
            Active(true);

            Vector3 pos = data.CurNode.GetPosition();
            transform.localPosition = pos;
            positionData.Pos = pos;

            positionData.CurNode = data.CurNode;

            positionData.ChooseCenterNode = data.ChooseCenterNode;
        }

        /// <summary>
        /// In a tutorial any active piece counts as on a node. Otherwise a piece that never moved
        /// (no PrevNode), a Child or a completed piece does not.
        /// </summary>
        public bool IsOnNode()
        {
            if (MonoSingleton<GameMgr>.Instance.IsTutorial() == true && gameObject.activeSelf == true)
            {
                return true;
            }

            if (positionData.PrevNode == null ||
                CombineState == eCombineState.Child ||
                State == eState.Complete)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A mine only counts once the piece has moved, so a piece still at the start with no
        /// PrevNode is never on a mine.
        /// </summary>
        public bool IsOnMine()
        {
            if (positionData.CurNode.MineOn && positionData.PrevNode != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A cooldown above zero ignores the call entirely. Otherwise the skill type picks either a
        /// direct server request or an owner-side target selection. After that the cooldown becomes
        /// 3 and the owner is charged the skill's mana, even for a type with no branch here.
        /// </summary>
        public void UseSkill()
        {
            if (SkillCoolTime > 0)
            {
                return;
            }

            if (ParamSkill.SkillType == (int)eSkillType.MoveForward ||
                ParamSkill.SkillType == (int)eSkillType.MoveToShortcut ||
                ParamSkill.SkillType == (int)eSkillType.Teleportation)
            {
                UseSkillDirectlyMove();
            }
            else if (ParamSkill.SkillType == (int)eSkillType.Separation)
            {
                Owner.PrepareSkillSeparate(this);
            }
            else if (ParamSkill.SkillType == (int)eSkillType.LineCombine)
            {
                Owner.PrepareLineCombine(this);
            }
            else if (ParamSkill.SkillType == (int)eSkillType.AutoCombine)
            {
                Owner.PrepareSkillCombine(this);
            }
            else if (ParamSkill.SkillType == (int)eSkillType.DiceCurse ||
                ParamSkill.SkillType == (int)eSkillType.DiceDouble)
            {
                UseSkillDiceControl();
            }
            else if (ParamSkill.SkillType == (int)eSkillType.ManaRemove)
            {
                Owner.PrepareSelectPlayer(this, "play_select_dice_curse_player");
            }
            else if (ParamSkill.SkillType == (int)eSkillType.Invincible)
            {
                UseSkillDefence();
            }
            else if (ParamSkill.SkillType == (int)eSkillType.RefillMana)
            {
                UseSkillRefillMana();
            }
            else if (ParamSkill.SkillType == (int)eSkillType.RangedAttack ||
                ParamSkill.SkillType == (int)eSkillType.LeapAttack)
            {
                Owner.PrepareSkillSelectOpponent(this, "play_select_ranged_attack_target_pawn");
            }
            else if (ParamSkill.SkillType == (int)eSkillType.LineAttack)
            {
                UseSkillLineAttack();
            }
            else if (ParamSkill.SkillType == (int)eSkillType.Net)
            {
                UseSkillNet();
            }
            else if (ParamSkill.SkillType == (int)eSkillType.DiceBack ||
                ParamSkill.SkillType == (int)eSkillType.NoUseSkill)
            {
                Owner.PrepareSelectPlayer(this, "play_select_player");
            }
            else if (ParamSkill.SkillType == (int)eSkillType.CoercionMove)
            {
                UseSkillCoercionMove();
            }
            else if (ParamSkill.SkillType == (int)eSkillType.PositionChange)
            {
                UseSkillPositionChange();
            }
            else if (ParamSkill.SkillType == (int)eSkillType.Vision)
            {
                UseSkillVision();
            }

            SkillCoolTime = 3;

            Owner.SetUsingSkillPawn(this);
            Owner.UseSkill(ParamSkill.SkillType, ParamSkill.CostMana);
        }

        /// <summary>
        /// Counts down by one per call and stops at zero, so a fresh cooldown of 3 needs three
        /// calls to clear.
        /// </summary>
        public void CheckSkillCoolTime()
        {
            if (SkillCoolTime > 0)
            {
                SkillCoolTime--;
            }
        }

        public void SetSkillCoolTime(int skillCoolTime)
        {
            SkillCoolTime = skillCoolTime;
        }

        /// <summary>
        /// Checked in order: a carriage exists; the state is EndMove, None or Attack; a non-Child
        /// piece's origin main pawn has a previous node; no cooldown; enough mana and no
        /// no-use-skill turns; and then a type-specific test. Any failed step returns false before
        /// the type test runs.
        /// </summary>
        public bool IsActivateSkill()
        {
            if (MyCarriage == null)
            {
                return false;
            }

            Node mainPawnPrevNode = MyCarriage.OriginMainPawn.GetPrevNode();

            if (State == eState.EndMove || State == eState.None || State == eState.Attack)
            {
                if (CombineState != eCombineState.Child)
                {
                    if (mainPawnPrevNode == null)
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }

            if (SkillCoolTime > 0)
            {
                return false;
            }

            if (Owner.Mana < SkillMana || Owner.RemainNoUseSkill > 0)
            {
                return false;
            }

            bool activate = false;

            if (ParamSkill.SkillType == (int)eSkillType.MoveForward ||
                ParamSkill.SkillType == (int)eSkillType.Teleportation ||
                ParamSkill.SkillType == (int)eSkillType.ManaRemove ||
                ParamSkill.SkillType == (int)eSkillType.RefillMana ||
                ParamSkill.SkillType == (int)eSkillType.Invincible
                )
            {
                activate = true;
            }
            else if (ParamSkill.SkillType == (int)eSkillType.MoveToShortcut)
            {
                // 출발, 도착 지점이 아닌 경우만 
                switch (GetCurNodeId())
                {
                    case 19:
                    case 26:
                        break;
                    default:
                        activate = true;
                        break;
                }
            }
            else if (ParamSkill.SkillType == (int)eSkillType.Separation)
            {
                List<Pawn> list = Owner.FindCombinePawns(Player.eSelectPawnState.Opponent);

                if (list != null && list.Count > 0)
                {
                    activate = true;
                }
            }
            else if (ParamSkill.SkillType == (int)eSkillType.LineCombine)
            {
                List<Pawn> list = Owner.GetMyPawnInSameLine(this);

                if (list != null && list.Count > 0)
                {
                    activate = true;
                }
            }
            else if (ParamSkill.SkillType == (int)eSkillType.AutoCombine)
            {
                List<Pawn> list = Owner.GetWaitingPawn();

                if (list != null && list.Count > 0)
                {
                    activate = true;
                }
            }
            else if (ParamSkill.SkillType == (int)eSkillType.DiceCurse ||
                     ParamSkill.SkillType == (int)eSkillType.DiceDouble)
            {
                if (Owner.DiceCurse == false)
                {
                    activate = true;
                }
            }
            else if (ParamSkill.SkillType == (int)eSkillType.RangedAttack ||
                     ParamSkill.SkillType == (int)eSkillType.LeapAttack ||
                     ParamSkill.SkillType == (int)eSkillType.NoUseSkill ||
                     ParamSkill.SkillType == (int)eSkillType.Net)
            {
                List<Pawn> list = Owner.FindActivePawns(Player.eSelectPawnState.Opponent, null);

                if (list != null && list.Count > 0)
                {
                    activate = true;
                }
            }
            else if (ParamSkill.SkillType == (int)eSkillType.LineAttack)
            {
                List<Pawn> list = Owner.GetOpponentPawnInSameLine(this);

                if (list != null && list.Count > 0)
                {
                    activate = true;
                }
            }
            else if (ParamSkill.SkillType == (int)eSkillType.DiceBack)
            {
                activate = true;
            }
            else if (ParamSkill.SkillType == (int)eSkillType.CoercionMove)
            {
                List<Pawn> list = Owner.FindActivePawns(Player.eSelectPawnState.All, null);

                if (list != null && list.Count > 0)
                {
                    activate = true;
                }
            }
            else if (ParamSkill.SkillType == (int)eSkillType.Vision)
            {
                List<Pawn> list = Owner.FindStealthPawn(Player.eSelectPawnState.Opponent);
                if (null != list && list.Count > 0)
                {
                    activate = true;
                }
            }
            else if (ParamSkill.SkillType == (int)eSkillType.PositionChange)
            {
                List<Pawn> list = Owner.FindActivePawns(Player.eSelectPawnState.All, this);

                if (list != null && list.Count > 0)
                {
                    activate = true;
                }
            }

            return activate;
        }

        /// <summary>
        /// Sends this piece's Index as both the user and the target. The camera follows the
        /// carriage's MainPawn when this piece is a Child, since the Child itself is hidden.
        /// </summary>
        private void UseSkillDirectlyMove()
        {
            ServerProxyMgr.Instance.GameServerProxy.ReqUseSkill(ParamSkill.Index, (sbyte)Index, (sbyte)Owner.Slot, (sbyte)Index);

            if (CombineState == eCombineState.Child)
            {
                CameraController.Instance.Follow(MyCarriage.MainPawn.gameObject, this);
            }
            else
            {
                CameraController.Instance.Follow(gameObject, this);
            }
        }

        /// <summary>
        /// Shows the joining piece first so its jump is visible. It lands on the origin main pawn
        /// when this piece is a Child, and MyCarriage.MainPawn is passed as the caster whose
        /// effects play.
        /// </summary>
        public void AddPawn(Pawn childPawn)
        {
            if (childPawn.IsActive() == false)
            {
                childPawn.Active(true);
            }

            Pawn pawn = this;
            if (CombineState == eCombineState.Child)
            {
                pawn = MyCarriage.OriginMainPawn;
            }

            Pawn usingSkillPawn = MyCarriage.MainPawn;
            childPawn.JumpToParentPawn(pawn, usingSkillPawn, Owner);
        }

        private void UseSkillDiceControl()
        {
            Owner.SetUsingSkillPawn(this);

            ServerProxyMgr.Instance.GameServerProxy.ReqUseSkill(ParamSkill.Index, (sbyte)Index, (sbyte)Owner.Slot, (sbyte)Index);
        }

        private void UseSkillDefence()
        {
            ServerProxyMgr.Instance.GameServerProxy.ReqUseSkill(ParamSkill.Index, (sbyte)Index, (sbyte)Owner.Slot, (sbyte)Index);
        }

        private void UseSkillRefillMana()
        {
            Owner.SetUsingSkillPawn(this);

            ServerProxyMgr.Instance.GameServerProxy.ReqUseSkill(ParamSkill.Index, (sbyte)Index, (sbyte)Owner.Slot, (sbyte)Index);
        }

        private void UseSkillLineAttack()
        {
            ServerProxyMgr.Instance.GameServerProxy.ReqUseSkill(ParamSkill.Index, (sbyte)Index, (sbyte)Owner.Slot, (sbyte)Index);
            CameraController.Instance.ZoomOut();
        }

        /// <summary>
        /// Fire runs on the carriage's MainPawn, but the callback is this piece's EndRangeAttack,
        /// which hits the stored targetPawn. Once that hit resolves, OwnerEndUseSkill ends the
        /// skill.
        /// </summary>
        public void StartRangeAttack(Carriage targetCarriage)
        {
            targetPawn = targetCarriage.OriginMainPawn;
            MyCarriage.MainPawn.Fire(targetCarriage.OriginMainPawn.GetHeadPos(), EndRangeAttack);
        }

        private void EndRangeAttack()
        {
            targetPawn.Hit(OwnerEndUseSkill);
        }

        private void OwnerEndUseSkill()
        {
            Owner.EndUseSkill();
        }

        /// <summary>
        /// The launch point is the main pawn's center plus 1.5 units along its forward and 3 units
        /// up; the projectile takes this piece's local scale.
        /// </summary>
        private void Fire(Vector3 targetPos, ProjectileController.Callback callback)
        {
            CameraController.Instance.Follow(projectile.gameObject, this);

            Vector3 forward = MyCarriage.MainPawn.transform.forward * 1.5f;
            forward.y += 3f;

            projectile.Fire(MyCarriage.MainPawn.GetCenterPos() + forward, targetPos, transform.localScale, callback);
        }

        private void UseSkillCoercionMove()
        {
            Owner.PrepareSkillCoercionMove(this);
        }

        private void UseSkillVision()
        {
            Owner.SetUsingSkillPawn(this);

            ServerProxyMgr.Instance.GameServerProxy.ReqUseSkill(ParamSkill.Index, (sbyte)Index, (sbyte)Owner.Slot, (sbyte)Index);
        }

        private void UseSkillNet()
        {
            Owner.PrepareNoMovement(Player.eSelectPawnState.Opponent, this);
        }

        private void UseSkillPositionChange()
        {
            Owner.PreparePositionChange(Player.eSelectPawnState.All, this);
        }

        /// <summary>
        /// Complete is checked first, so a completed piece is off the board even in a tutorial. A
        /// Child counts as on the board when its origin main pawn has moved.
        /// </summary>
        public bool IsOnBoard()
        {
            if (State == eState.Complete)
            {
                return false;
            }

            if (MonoSingleton<GameMgr>.Instance.IsTutorial() == true && gameObject.activeSelf == true)
            {
                return true;
            }

            if (IsPrevNodeNull() == false && State != eState.Complete)
            {
                return true;
            }

            if (CombineState == eCombineState.Child)
            {
                if (MyCarriage.OriginMainPawn.IsPrevNodeNull() == false)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Coroutines stop first so pending delayed jumps, position changes and the attack poll
        /// cannot fire after the reset. DOTween tweens are not coroutines and are not stopped by
        /// this.
        /// </summary>
        public void ResetPawn()
        {
            StopAllCoroutines();
            BackToRoot();

            if (hudChildNum != null)
                hudChildNum.gameObject.SetActive(false);
        }

        /// <summary>
        /// PrevNode is set to the same node as CurNode, so IsPrevNodeNull turns false and the piece
        /// counts as on the board. The piece is not removed from its previous node.
        /// </summary>
        public void SetPositionData(int nodeId)
        {
            positionData.CurNode = MonoSingleton<Board>.Instance.GetNodeById(nodeId);
            positionData.CurNode.AddPawn(this);
            positionData.PrevNode = positionData.CurNode;
            positionData.ChooseCenterNode = MonoSingleton<Board>.Instance.FindChooseCenterNode(nodeId);

            positionData.Pos = positionData.CurNode.GetPosition();
            transform.localPosition = positionData.Pos;
        }

        /// <summary>
        /// Maps each skill type to a heuristic. Several of them also write
        /// Owner.AutoSkillTargetPawn or Owner.AutoSkillTargetPlayerSlot as a side effect.
        /// Separation reuses the ranged test over combined pawns, ManaRemove the curse test with a
        /// mana check, and a type without a case returns false.
        /// </summary>
        public bool CheckAutoSkill()
        {
            switch ((eSkillType)ParamSkill.SkillType)
            {
                case eSkillType.MoveToShortcut: return CheckAutoSkillTeleportation(true);
                case eSkillType.MoveForward: return CheckAutoSkillMoveForward();
                case eSkillType.Teleportation: return CheckAutoSkillTeleportation(false);
                case eSkillType.Separation: return CheckAutoSkillRangedAttack(true);
                case eSkillType.LineCombine: return CheckAutoSkillLineCombine();
                case eSkillType.AutoCombine: return CheckAutoSkillCombine();
                case eSkillType.DiceDouble: return CheckAutoSkillDiceDouble();
                case eSkillType.DiceCurse: return CheckAutoSkillDiceCurse(false);
                case eSkillType.DiceBack: return CheckAutoSkillDiceBack();
                case eSkillType.Invincible: return CheckAutoSkillInvincible();
                case eSkillType.RefillMana: return CheckAutoSkillRefillManaOnAttack();
                case eSkillType.LeapAttack: return CheckAutoSkillRangedAttack(false);
                case eSkillType.RangedAttack: return CheckAutoSkillRangedAttack(false);
                case eSkillType.LineAttack: return CheckAutoSkillLineAttack();
                case eSkillType.Net: return CheckAutoSkillNet();
                case eSkillType.ManaRemove: return CheckAutoSkillDiceCurse(true);
                case eSkillType.CoercionMove: return CheckAutoSkillCoercionMove();
                case eSkillType.PositionChange: return CheckAutoSkillPositionChange();
                case eSkillType.Vision: return CheckAutoSkillVision();
                case eSkillType.NoUseSkill: return CheckAutoSkillDiceCurse(false);
            }

            return false;
        }

        /// <summary>
        /// True as soon as any parent of the current node has a diagonal line or holds a teammate;
        /// a node with no parents gives false.
        /// </summary>
        private bool CheckAutoSkillMoveForward()
        {
            Node node = GetCurNode();
            for (int i = 0; i < node.parents.Length; ++i)
            {
                if (node.parents[i].diagonalLine != null) // 지름길
                {
                    return true;
                }

                if (node.parents[i].GetMyTeamPawn(this) != null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True when the owner has at least two completed pieces or the carriage holds two or more.
        /// With checkShortcut the current node must also lack a diagonal line: 1 completed, a
        /// carriage of 2 and a node with a diagonal line gives false.
        /// </summary>
        private bool CheckAutoSkillTeleportation(bool checkShortcut)
        {
            int count = Owner.GetCompletePawnCount();

            if (count >= 2)
            {
                if (checkShortcut == false || (checkShortcut == true && GetCurNode().diagonalLine == null))
                {
                    return true;
                }
            }

            if (MyCarriage.GetPawnCount() >= 2)
            {
                if (checkShortcut == false || (checkShortcut == true && GetCurNode().diagonalLine == null))
                {
                    return true;
                }
            }
            return false;
        }

        private bool CheckAutoSkillLineCombine()
        {
            List<Pawn> list = Owner.GetMyPawnInSameLine(this);

            if (list == null || list.Count <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Node id 10 measures the long path; any other node measures the short one. A distance of
        /// 4 gives true and 5 gives false. The auto target is cleared either way.
        /// </summary>
        private bool CheckAutoSkillCombine()
        {
            Owner.AutoSkillTargetPawn = null;

            bool shortPath = true;
            if (positionData.CurNode.id == 10)
            {
                shortPath = false;
            }

            int length = MonoSingleton<Board>.Instance.GetLengthToEnd(positionData.CurNode, shortPath);

            if (length < 5)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Inclusive window: a distance of 5 or 8 gives true, while 4 or 9 gives false.
        /// </summary>
        private bool CheckAutoSkillDiceDouble()
        {
            bool shortPath = true;
            if (positionData.CurNode.id == 10)
            {
                shortPath = false;
            }

            int length = MonoSingleton<Board>.Instance.GetLengthToEnd(positionData.CurNode, shortPath);

            if (length >= 5 && length <= 8)// 5칸 이상 8칸 이하
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Node id 1 fires at once. Otherwise the first parent node with any target pawn gives
        /// true.
        /// </summary>
        private bool CheckAutoSkillDiceBack()
        {
            if (positionData.CurNode.id == 1)
            {
                return true;
            }

            Node[] parents = positionData.CurNode.parents;
            if (parents.Length > 0)
            {
                for (int i = 0; i < parents.Length; ++i)
                {
                    List<Pawn> list = parents[i].GetTargetPawn(this);

                    if (list.Count > 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Fires in the same 5–8 window as DiceDouble, or with at least two completed pieces, or
        /// with a carriage of two or more.
        /// </summary>
        private bool CheckAutoSkillInvincible()
        {
            bool shortPath = true;
            if (positionData.CurNode.id == 10)
            {
                shortPath = false;
            }

            int length = MonoSingleton<Board>.Instance.GetLengthToEnd(positionData.CurNode, shortPath);

            if (length >= 5 && length <= 8)// 5칸 이상 8칸 이하
            {
                return true;
            }

            int count = Owner.GetCompletePawnCount();

            if (count >= 2)
            {
                return true;
            }

            if (MyCarriage.GetPawnCount() >= 2)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Every distance uses the short path. An opponent counts when it is 1 to 4 steps closer to
        /// the end than this piece: with mine 10, theirs 7 gives a difference of 3 and true, theirs
        /// 10 is skipped, and theirs 4 (difference 6) does not count.
        /// </summary>
        private bool CheckAutoSkillRefillManaOnAttack()
        {
            List<Pawn> OpponentList = Owner.FindActivePawns(Player.eSelectPawnState.Opponent, null);

            int mylength = MonoSingleton<Board>.Instance.GetLengthToEnd(positionData.CurNode, true);

            for (int i = 0; i < OpponentList.Count; ++i)
            {
                int length = MonoSingleton<Board>.Instance.GetLengthToEnd(OpponentList[i].GetCurNode(), true);

                if (mylength - length <= 0)//상대가 뒤와 있으면
                {
                    continue;
                }

                if (mylength - length < 5)// 5칸 이내에 
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Collects opponents within 8 steps, sorts them nearest-first with CompareLength, then
        /// picks the one whose owner has strictly the most completed pieces. Ties keep the nearer
        /// one, and if every owner has 0 the nearest is chosen.
        /// </summary>
        private bool CheckAutoSkillRangedAttack(bool findCombinePawns)
        {
            List<Pawn> list;

            if (findCombinePawns == false)
            {
                list = Owner.FindActivePawns(Player.eSelectPawnState.Opponent, null);
            }
            else
            {
                list = Owner.FindCombinePawns(Player.eSelectPawnState.Opponent);
            }

            Owner.AutoSkillTargetPawn = null;

            List<Pawn> shortestPawns = new List<Pawn>();

            for (int i = 0; i < list.Count; ++i)
            {
                bool shortPath = true;
                if (list[i].GetCurNode().id == 10)
                {
                    shortPath = false;
                }

                int length = MonoSingleton<Board>.Instance.GetLengthToEnd(list[i].GetCurNode(), shortPath);

                if (length <= 8)// 8칸 안에 상대가 있으면 리스트에 등록한다.
                {
                    shortestPawns.Add(list[i]);
                }
            }

            if (shortestPawns.Count >= 1)
            {
                shortestPawns.Sort(CompareLength);

                int max = 0;
                int maxIndex = 0;
                for (int i = 0; i < shortestPawns.Count; ++i)
                {
                    int count = shortestPawns[i].Owner.GetCompletePawnCount();
                    if (count > max)
                    {
                        max = count;
                        maxIndex = i;
                    }
                }

                Owner.AutoSkillTargetPawn = shortestPawns[maxIndex];
                return true;
            }

            return false;
        }

        /// <summary>
        /// Needs at least two opponents in line, which is stricter than the single opponent
        /// IsActivateSkill accepts.
        /// </summary>
        private bool CheckAutoSkillLineAttack()
        {
            List<Pawn> list = Owner.GetOpponentPawnInSameLine(this);

            if (list == null || list.Count < 2)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// First tries the same nearest-and-most-completed pick as the ranged attack. Failing that,
        /// it targets this piece itself when the owner has at least two completed pieces and this
        /// piece is 12 or more steps from the end.
        /// </summary>
        private bool CheckAutoSkillCoercionMove()
        {
            List<Pawn> list = Owner.FindActivePawns(Player.eSelectPawnState.Opponent, null);

            Owner.AutoSkillTargetPawn = null;

            int length = -1;
            bool shortPath = false;

            List<Pawn> shortestPawns = new List<Pawn>();

            for (int i = 0; i < list.Count; ++i)
            {
                shortPath = true;
                if (list[i].GetCurNode().id == 10)
                {
                    shortPath = false;
                }

                length = MonoSingleton<Board>.Instance.GetLengthToEnd(list[i].GetCurNode(), shortPath);

                if (length <= 8) // 8칸 안에 상대가 있으면 리스트에 등록한다.
                {
                    shortestPawns.Add(list[i]);
                }
            }

            if (shortestPawns.Count >= 1)
            {
                shortestPawns.Sort(CompareLength);

                int max = 0;
                int maxIndex = 0;
                for (int i = 0; i < shortestPawns.Count; ++i)
                {
                    int count = shortestPawns[i].Owner.GetCompletePawnCount();
                    if (count > max)
                    {
                        max = count;
                        maxIndex = i;
                    }
                }

                Owner.AutoSkillTargetPawn = shortestPawns[maxIndex];
                return true;
            }

            shortPath = true;
            if (positionData.CurNode.id == 10)
            {
                shortPath = false;
            }
            length = MonoSingleton<Board>.Instance.GetLengthToEnd(positionData.CurNode, shortPath);

            int completeCount = Owner.GetCompletePawnCount();

            if (completeCount >= 2 && length >= 12)
            {
                Owner.AutoSkillTargetPawn = this;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Same 1–4 step window as the mana-refill test, but only over stealthed opponents.
        /// </summary>
        private bool CheckAutoSkillVision()
        {
            int myLength = MonoSingleton<Board>.Instance.GetLengthToEnd(positionData.CurNode, true);
            List<Pawn> OpponentList = Owner.FindStealthPawn(Player.eSelectPawnState.Opponent);
            for (int i = 0; i < OpponentList.Count; ++i)
            {
                int length = MonoSingleton<Board>.Instance.GetLengthToEnd(OpponentList[i].GetCurNode(), true);

                if (myLength - length <= 0)//상대가 뒤와 있으면
                {
                    continue;
                }

                if (myLength - length < 5)// 5칸 이내에 
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Adds the owner slot of each opponent within 13 short-path steps, also requiring 5 mana
        /// or more when checkMana is set, so a slot can appear once per qualifying pawn. It picks
        /// the slot whose player has the most completed pieces; ties keep the first, and a slot
        /// whose player is not found is skipped. The slot stays -1 when nothing qualifies.
        /// </summary>
        private bool CheckAutoSkillDiceCurse(bool checkMana)
        {
            Owner.AutoSkillTargetPlayerSlot = -1;

            List<Pawn> list = Owner.FindActivePawns(Player.eSelectPawnState.Opponent, null);

            List<int> candidate = new List<int>();

            for (int i = 0; i < list.Count; ++i)
            {
                // 지름길을 사용하면 그 값이 리턴되기 때문에 여기서는 예상 이동거리보다 넉넉하게 주어야 한다.
                int length = MonoSingleton<Board>.Instance.GetLengthToEnd(list[i].GetCurNode(), true);

                if (length <= 13)// 상대가 13칸 이내에 있으면
                {
                    if (checkMana == false || (checkMana == true && list[i].Owner.Mana >= 5))
                    {
                        candidate.Add(list[i].Owner.Slot);
                    }
                }
            }

            if (candidate.Count >= 1)
            {
                int max = 0;
                int maxIndex = 0;
                for (int i = 0; i < candidate.Count; ++i)
                {
                    Player player = BasePlayScene.Instance.GetPlayerBySlot(candidate[i]);

                    if (player == null)
                    {
                        continue;
                    }

                    int count = player.GetCompletePawnCount();

                    if (count > max)
                    {
                        max = count;
                        maxIndex = i;
                    }
                }

                Owner.AutoSkillTargetPlayerSlot = candidate[maxIndex];
                return true;
            }

            return false;
        }

        /// <summary>
        /// An opponent is added once if it is within 8 steps and again if it is 1 to 5 steps
        /// farther from the end than this piece. With mine 6 and theirs 8 it is added twice. The
        /// pick then follows the usual nearest-and-most-completed rule.
        /// </summary>
        private bool CheckAutoSkillNet()
        {
            bool shortPath = true;

            if (positionData.CurNode.id == 10)
            {
                shortPath = false;
            }

            Owner.AutoSkillTargetPawn = null;

            int myLength = MonoSingleton<Board>.Instance.GetLengthToEnd(positionData.CurNode, shortPath);
            List<Pawn> list = Owner.FindActivePawns(Player.eSelectPawnState.Opponent, null);

            List<Pawn> shortestPawns = new List<Pawn>();

            for (int i = 0; i < list.Count; ++i)
            {
                shortPath = true;

                if (list[i].GetCurNode().id == 10)
                {
                    shortPath = false;
                }

                int length = MonoSingleton<Board>.Instance.GetLengthToEnd(list[i].GetCurNode(), shortPath);

                if (length <= 8)// 상대가 8칸 이내에 있으면
                {
                    shortestPawns.Add(list[i]);
                }

                if (length - myLength <= 0)//상대가 뒤와 있으면
                {
                    continue;
                }

                if (length - myLength <= 5)// 5칸 이내에 
                {
                    shortestPawns.Add(list[i]);
                }
            }

            if (shortestPawns.Count >= 1)
            {
                shortestPawns.Sort(CompareLength);

                int max = 0;
                int maxIndex = 0;
                for (int i = 0; i < shortestPawns.Count; ++i)
                {
                    int count = shortestPawns[i].Owner.GetCompletePawnCount();
                    if (count > max)
                    {
                        max = count;
                        maxIndex = i;
                    }
                }

                Owner.AutoSkillTargetPawn = shortestPawns[maxIndex];
                return true;
            }

            return false;
        }

        /// <summary>
        /// Skips opponents whose node id is nonzero and lower than this piece's node id, comparing
        /// raw ids, then keeps those within 8 steps and applies the nearest-and-most-completed
        /// pick.
        /// </summary>
        private bool CheckAutoSkillPositionChange()
        {
            Owner.AutoSkillTargetPawn = null;

            List<Pawn> list = Owner.FindActivePawns(Player.eSelectPawnState.Opponent, null);

            List<Pawn> shortestPawns = new List<Pawn>();

            for (int i = 0; i < list.Count; ++i)
            {
                bool shortPath = true;
                if (list[i].GetCurNode().id == 10)
                {
                    shortPath = false;
                }

                Node node = list[i].GetCurNode();

                if ((node.id != 0) && (node.id < positionData.CurNode.id))
                {
                    continue;
                }

                int length = MonoSingleton<Board>.Instance.GetLengthToEnd(node, shortPath);

                if (length <= 8) // 8칸 안에 상대가 있으면 리스트에 등록한다.
                {
                    shortestPawns.Add(list[i]);
                }
            }

            if (shortestPawns.Count >= 1)
            {
                shortestPawns.Sort(CompareLength);

                int max = 0;
                int maxIndex = 0;
                for (int i = 0; i < shortestPawns.Count; ++i)
                {
                    int count = shortestPawns[i].Owner.GetCompletePawnCount();
                    if (count > max)
                    {
                        max = count;
                        maxIndex = i;
                    }
                }

                Owner.AutoSkillTargetPawn = shortestPawns[maxIndex];
                return true;
            }

            return false;
        }

        /// <summary>
        /// Ascending by short-path distance to the end, without the node-10 rule; distances 3 and 7
        /// give -1, which sorts the first pawn ahead.
        /// </summary>
        public int CompareLength(Pawn pawn1, Pawn pawn2)
        {
            int length1 = MonoSingleton<Board>.Instance.GetLengthToEnd(pawn1.GetCurNode(), true);
            int length2 = MonoSingleton<Board>.Instance.GetLengthToEnd(pawn2.GetCurNode(), true);

            if (length1 > length2)
            {
                return 1;
            }

            if (length1 < length2)
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Places this piece's UI card at node 0's local position, passing the extra flag set.
        /// </summary>
        public void PlayIntroPawn()
        {
            Owner.SetUIPawnCardPosition(this, MonoSingleton<Board>.Instance.GetNodeById(0).transform.localPosition, false, true);
        }

        public float GetManaCharge()
        {
            return paramStatus.CharacterManaCharge;
        }

        /// <summary>
        /// Shows the widget if needed, projects the head position through the UI camera and
        /// restarts the pop animation. A score of 5 reads " + 5".
        /// </summary>
        public void ShowUIScore(int score)
        {
            if (uiScore.gameObject.activeSelf == false)
            {
                uiScore.gameObject.SetActive(true);
            }

            Vector3 pos = Helper.Get2DPosFrom3DPos(MonoSingleton<UIMgr>.Instance.UICamera, GetHeadPos());

            uiScore.transform.position = pos;
            aniScore.Play();
            lbScore.text = string.Format(" + {0}", score);
        }

        /// <summary>
        /// Returns the UseSkill animation length. The start sound waits for the animation's end,
        /// AutoCombine flashes the summoned card straight away, and Separation starts its target
        /// effect after the same delay.
        /// </summary>
        public float PlayUseSkillAni(int targetPlayerSlot, int targetPawnSlot)
        {
            Owner.ShowSkillInfo(Index);

            float time = aniEvent.PlayAni(eAnimation.UseSkill);

            StartCoroutine(PlaySkillSound(time));

            if (ParamSkill.SkillType == (int)eSkillType.AutoCombine)
            {
                StartCoroutine(PlaySummonCardEffect(0f, targetPawnSlot));
            }
            else if (ParamSkill.SkillType == (int)eSkillType.Separation)
            {
                StartCoroutine(StartSkillSeparate(time, targetPlayerSlot, targetPawnSlot));
            }

            ShowSkillObjs(true);

            return time;
        }

        private System.Collections.IEnumerator PlaySummonCardEffect(float delay, int targetPawnSlot)
        {
            yield return new WaitForSeconds(delay);

            Owner.GetUIPlayerInfo().lUIPawn[targetPawnSlot].PlayEffSummon();
        }

        private System.Collections.IEnumerator PlaySkillSound(float delay)
        {
            yield return new WaitForSeconds(delay);

            if (string.IsNullOrEmpty(Param.SkillStartSound))
            {
                yield break;
            }

            SoundManager.Instance.PlayOnce(Param.SkillStartSound, 1f);
        }

        /// <summary>
        /// Coroutine that locks the server before waiting. The target effect and the 2.5 s delayed
        /// unlock happen only if the target player and pawn are found. The using player's skill
        /// ends with false either way.
        /// </summary>
        private System.Collections.IEnumerator StartSkillSeparate(float delay, int targetPlayerSlot, int targetPawnSlot)
        {
            ServerProxyMgr.Instance.GameServerLock();
            yield return new WaitForSeconds(delay);

            Player targetPlayer = BasePlayScene.Instance.GetPlayerBySlot(targetPlayerSlot);

            if (targetPlayer != null)
            {
                Pawn targetPawn = targetPlayer.GetPawn(targetPawnSlot);

                if (targetPawn != null)
                {
                    MonoSingleton<EffectMgr>.Instance.Play(Param.SkillTargetStart, MonoSingleton<EffectMgr>.Instance.GetLocalPos(Param.SkillTargetStart) + targetPawn.GetPos());
                    BasePlayScene.Instance.StartCoroutine(BasePlayScene.Instance.DelayUnlock(2.5f));
                }
            }

            if (BasePlayScene.Instance.UsingSkillPlayer != null)
            {
                BasePlayScene.Instance.UsingSkillPlayer.EndUseSkill(false);
            }
        }

        /// <summary>
        /// The listed instant types end the skill here. Separation is left locked; its unlock comes
        /// from the DelayUnlock scheduled in StartSkillSeparate.
        /// </summary>
        public void OnUseSkill()
        {
            if (ParamSkill.SkillType == (int)eSkillType.DiceCurse ||
                ParamSkill.SkillType == (int)eSkillType.DiceDouble ||
                ParamSkill.SkillType == (int)eSkillType.RefillMana ||
                ParamSkill.SkillType == (int)eSkillType.Invincible ||
                ParamSkill.SkillType == (int)eSkillType.Vision)
            {
                Owner.EndUseSkill();
            }

            CameraController.Instance.ZoomOut();

            if (ParamSkill.SkillType != (int)eSkillType.Separation)
            {
                ServerProxyMgr.Instance.GameServerUnlock();
            }
        }

        public void ShowAtkObjs(bool show)
        {
            if (atkObjs == null)
            {
                return;
            }

            for (int i = 0; i < atkObjs.Length; ++i)
            {
                if (atkObjs[i] == null)
                {
                    continue;
                }

                atkObjs[i].SetActive(show);
            }
        }

        public void ShowSkillObjs(bool show)
        {
            if (skillObjs == null)
            {
                return;
            }

            for (int i = 0; i < skillObjs.Length; ++i)
            {
                if (skillObjs[i] == null)
                {
                    continue;
                }

                skillObjs[i].SetActive(show);
            }
        }

        /// <summary>
        /// Does nothing for a piece that is off the board, and replaces any earlier waiting effect
        /// so only one plays.
        /// </summary>
        public void PlayEffWaitingOnBoard()
        {
            if (IsOnBoard() == false)
            {
                return;
            }

            StopEffWaitingOnBoard();
            psWaitingOnBoard = MonoSingleton<EffectMgr>.Instance.Play("WaitingMyPawnOnBoard", GetPos());
        }

        public void StopEffWaitingOnBoard()
        {
            if (psWaitingOnBoard != null)
            {
                MonoSingleton<EffectMgr>.Instance.Stop(psWaitingOnBoard);
                psWaitingOnBoard = null;
            }
        }

        /// <summary>
        /// An inactive effect is switched on, while an active one is stopped so the Play below
        /// restarts it. The node position is used as a world position with its height forced to
        /// 0.7.
        /// </summary>
        public void ShowEffTarget()
        {
            Node node = GetCurNode();
            if (node == null)
            {
                return;
            }

            if (effTarget.gameObject.activeSelf == false)
            {
                effTarget.gameObject.SetActive(true);
            }
            else
            {
                effTarget.Stop();
            }

            Vector3 pos = node.GetPosition();
            pos.y = 0.7f;
            effTarget.transform.position = pos;

            if (effTarget.gameObject.activeSelf == true)
            {
                effTarget.Play();
            }
        }

        public void HideEffTarget()
        {
            effTarget.gameObject.SetActive(false);
        }

        /// <summary>
        /// Same restart pattern as ShowEffTarget, but at the node's own height.
        /// </summary>
        public void ShowEffActiveSkill()
        {
            Node node = GetCurNode();
            if (node == null)
            {
                return;
            }

            if (effActiveSkill.gameObject.activeSelf == false)
            {
                effActiveSkill.gameObject.SetActive(true);
            }
            else
            {
                effActiveSkill.Stop();
            }

            Vector3 pos = node.GetPosition();
            effActiveSkill.transform.position = pos;

            if (effActiveSkill.gameObject.activeSelf == true)
            {
                effActiveSkill.Play();
            }
        }

        public void HideEffActiveSkill()
        {
            effActiveSkill.gameObject.SetActive(false);
        }
    }
}
