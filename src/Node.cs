/*
 * Manages one node of a dice-game board: a MonoBehaviour that, in Awake, builds child effects, the
 * mine and spring obstacles, and a goal marker on root nodes, then records its starting connection
 * lines. It keeps a list of pawns standing on it, and its queries combine that list with the
 * MineOn and SpringOn flags to answer emptiness, targeting and teammate questions. ShowMark drives
 * the pointer, which is either recolored particles or a flashing dice-number sprite. The mine and
 * spring share one looping obstacle effect. Showing an obstacle plays "Show" and then "Idle" after
 * 0.5 seconds, while hiding one on an occupied node plays "Work" and clears it after 0.5 seconds.
 * Most methods use fields that Awake fills in, so they depend on Awake having run and its prefabs
 * having loaded.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

namespace DiceClient
{
    public class Node : MonoBehaviour
    {
        public int id;
        /// <summary>
        /// Filled from GetComponent in Awake; it hides the inherited transform property, so every
        /// use in this class reads this cached field.
        /// </summary>
        Transform transform;

        // Root, End Nodes
        public bool root;
        /// <summary>
        /// IsEmpty never reports an end node as empty, even with no pawn or obstacle on it.
        /// </summary>
        public bool end;

        // Parents, Children
        public Node[] parents;
        
        /// <summary>
        /// Outgoing links to the next nodes; Awake copies them into InitialStraightLine and
        /// InitialDiagonalLine.
        /// </summary>
        public Node straightLine, diagonalLine;

        [Header("Choose Center Path")]
        public bool chooseCenterPath;
        /// <summary>
        /// Filled by SetCenterPathNode from another node's current straight and diagonal links.
        /// </summary>
        public Node centerStraightLine, centerDiagonalLine;

        /// <summary>
        /// Pawns standing here; AddPawn keeps each pawn once, and the count decides whether
        /// ShowMine and ShowSpring hide at once or play "Work" first.
        /// </summary>
        List<Pawn> listPawnOnNode = new List<Pawn>();

        #region The Color of pointer
        /// <summary>
        /// Pointer particles whose start color was white at creation; SetPointerColor recolors
        /// these, while the rest go into the show/hide list and are hidden while an install mark is
        /// on.
        /// </summary>
        List<ParticleSystem> listChangeColorParticles = new List<ParticleSystem>();
        List<ParticleSystem> listShowHideParticles = new List<ParticleSystem>();

        SpriteRenderer sprRenderer;
        Color32 defaultColor;
        #endregion
        #region The Mine of pointer
        #region Mine
        GameObject mine;
        Animation aniMine;
        #endregion
        #region Spring
        GameObject spring;
        Animation aniSpring;
        #endregion
        #region Goal
        GameObject goal;
        #endregion
        #endregion
        /// <summary>
        /// Set to true only by ShowMark with install on, and cleared by ShowMark with install on
        /// and by ResetNode.
        /// </summary>
        public bool IsPossibleToInstall { get; private set; }
        public bool MineOn { get; private set; }
        public bool SpringOn { get; private set; }

        #region Renew Connecting Line
        /// <summary>
        /// Snapshot of the inspector links taken in Awake, so the starting links can be read back
        /// after straightLine or diagonalLine change.
        /// </summary>
        public Node InitialStraightLine { get; private set; }
        public Node InitialDiagonalLine { get; private set; }
        #endregion

        #region Pointer
        ParticleSystem pointer;

        tk2dSprite number;
        Coroutine crNumber;
        /// <summary>
        /// Indexed by diceValue - 1 in SetPointerColor, so dice value 1 picks index 0; -1 picks the
        /// last entry.
        /// </summary>
        string[] strSprValueName = new string[] { "dacemark_1", "dacemark_2", "dacemark_3", "dacemark_4", "dacemark_5", "dacemark_6" };
        #endregion

        #region Attack Effect
        ParticleSystem psLineAttack;
        #endregion

        #region Flash
        ParticleSystem psObstacle, psTargeting;
        #endregion

        #region Ani
        Animation ani;
        #endregion

        /// <summary>
        /// CreatePointer must run before CreateMine and CreateSpring, because their closing
        /// ShowMine(false) and ShowSpring(false) calls switch off psObstacle, which CreatePointer
        /// creates.
        /// </summary>
        void Awake()
        {
            transform = GetComponent<Transform>();

            sprRenderer = GetComponent<SpriteRenderer>();
            defaultColor = new Color32(255, 255, 255, 0);

            IsPossibleToInstall = false;

            CreateEffLineAttack();
            CreatePointer();
            CreateMine();
            CreateSpring();

            if (root)
            {
                CreateGoal();
            }

            // Taken after the inspector values are loaded and before any other method can change
            // the links.
            InitialStraightLine = straightLine;
            InitialDiagonalLine = diagonalLine;

            ani = GetComponentInChildren<Animation>();
        }

        void CreateEffLineAttack()
        {
            var effect = MonoSingleton<ResourceMgr>.Instance.Instantiate("Prefab/Effect/Skill/FX_Boom.prefab", true);
            if (effect != null)
            {
                psLineAttack = effect.GetComponent<ParticleSystem>();
                psLineAttack.transform.parent = transform;
                Helper.InitialTransform(psLineAttack.gameObject);
            }
        }

        void CreatePointer()
        {
            var effect = MonoSingleton<ResourceMgr>.Instance.Instantiate("Prefab/Effect/Node/NodePointer.prefab", true);
            if (effect != null)
            {
                effect.transform.SetParent(transform);
                // Scale is the inverse of the node's own local scale so the pointer keeps its
                // prefab size; a node scaled 2 gives the child 0.5, for a net size of 1.
                Helper.InitialTransform(effect, new Vector3(0, 0, 0), Quaternion.identity, new Vector3(1 / transform.localScale.x, 1 / transform.localScale.y, 1));

                pointer = effect.GetComponent<ParticleSystem>();
                foreach (var particle in effect.GetComponentsInChildren<ParticleSystem>())
                {
                    // Only particles whose prefab start color is exactly white are treated as
                    // tintable; every other one becomes a show/hide particle.
                    if (particle.startColor == Color.white)
                        listChangeColorParticles.Add(particle);
                    else
                        listShowHideParticles.Add(particle);
                }
            }

            effect = MonoSingleton<ResourceMgr>.Instance.Instantiate("Prefab/Play/NodeNumber.prefab", true);
            if (effect != null)
            {
                Helper.SetLayer(effect, 8, true);
                effect.transform.SetParent(transform);
                // A negative x scale mirrors the number sprite horizontally at 1.4 times its size,
                // and the small z offset separates it from the node sprite.
                Helper.InitialTransform(effect, new Vector3(0, 0, 0.01f), Quaternion.identity, new Vector3(-1.4f, 1.4f, 1.4f));
                number = effect.GetComponent<tk2dSprite>();
            }

            effect = MonoSingleton<ResourceMgr>.Instance.Instantiate("Prefab/Effect/Node/FX_Obstacle_Loop.prefab", true);
            if (effect != null)
            {
                Helper.SetLayer(effect, 8, true);
                effect.transform.SetParent(transform);
                Helper.InitialTransform(effect, new Vector3(0, 0.075f, 0.01f), Quaternion.identity, Vector3.one);
                psObstacle = effect.GetComponent<ParticleSystem>();
            }

            effect = MonoSingleton<ResourceMgr>.Instance.Instantiate("Prefab/Effect/Node/FX_Select_Obstacle.prefab", true);
            if (effect != null)
            {
                Helper.SetLayer(effect, 8, true);
                effect.transform.SetParent(transform);
                Helper.InitialTransform(effect, Vector3.zero, Quaternion.identity, Vector3.one);
                psTargeting = effect.GetComponent<ParticleSystem>();
            }
        }

        void CreateMine()
        {
            mine = MonoSingleton<ResourceMgr>.Instance.Instantiate("Prefab/Play/Mine.prefab", true);
            if (mine != null)
            {
                Helper.SetLayer(mine, 17, true);
                mine.transform.SetParent(transform);
                Helper.InitialTransform(mine, new Vector3(0, 0, -0.3f), Quaternion.Euler(0, 0, 0), Vector3.one);
                
                aniMine = mine.GetComponentInChildren<Animation>();

                // The pawn list is still empty here, so this takes the direct path: it deactivates
                // the mine, leaves MineOn false and switches off the obstacle loop.
                ShowMine(false);
            }
        }

        void CreateSpring()
        {
            spring = MonoSingleton<ResourceMgr>.Instance.Instantiate("Prefab/Play/Spring.prefab", true);
            if (spring != null)
            {
                Helper.SetLayer(spring, 17, true);
                spring.transform.SetParent(transform);
                Helper.InitialTransform(spring, new Vector3(0, 0, 0), Quaternion.Euler(0, 0, 0), Vector3.one);
                
                aniSpring = spring.GetComponentInChildren<Animation>();
                
                ShowSpring(false);
            }
        }

        void CreateGoal()
        {
            goal = MonoSingleton<ResourceMgr>.Instance.Instantiate("Prefab/Play/Goal.prefab", true);
            if (goal != null)
            {
                Helper.SetLayer(goal, 8, true);
                goal.transform.SetParent(transform);
                // The goal exists only on root nodes, so ShowGoal can be used only on a root node.
                Helper.InitialTransform(goal, new Vector3(0.01f, -0.01f, 0), Quaternion.Euler(35, 90, 90), new Vector3(1.5f, 2.7f, 1));
                
                ShowGoal(false);
            }
        }

        /// <summary>
        /// Clears every entry but keeps the array and its length.
        /// </summary>
        public void ResetParents()
        {
            for (int i = 0; i < parents.Length; i++)
                parents[i] = null;
        }

        /// <summary>
        /// Copies the given node's ordinary straight and diagonal links, not its center links.
        /// </summary>
        public void SetCenterPathNode(Node node)
        {
            centerStraightLine = node.straightLine;
            centerDiagonalLine = node.diagonalLine;
        }

        public void AddPawn(Pawn pawn)
        {
            // If the pawn is already listed, the list stays unchanged, so adding the same pawn
            // twice leaves a single entry.
            var findPawn = listPawnOnNode.Find(x => x == pawn);
            if (findPawn == null)
            {
                listPawnOnNode.Add(pawn);
            }
        }

        public void DeletePawn(Pawn pawn)
        {
            var findPawn = listPawnOnNode.Find(x => x == pawn);
            if (findPawn != null)
            {
                listPawnOnNode.Remove(findPawn);
            }
        }

        /// <summary>
        /// True only if there are no pawns, no mine, no spring, and the node is not an end node.
        /// </summary>
        public bool IsEmpty()
        {
            if (listPawnOnNode.Count <= 0 && !MineOn && !SpringOn && !end)
                return true;
            else
                return false;
        }

        /// <summary>
        /// True when a mine or spring is present and no pawn stands here; an obstacle under a pawn
        /// returns false.
        /// </summary>
        public bool IsMineOnNode()
        {
            if (listPawnOnNode.Count <= 0)
            {
                if (MineOn || SpringOn)
                    return true;
            }

            return false;
        }

        public bool IsPawnOnNode()
        {
            if (listPawnOnNode.Count > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Removes the mine if there is one, otherwise the spring, and plays the removal effect in
        /// either case; when both flags are set, only the mine goes.
        /// </summary>
        public void Demining()
        {
            if (MineOn)
                ShowMine(false);
            else if (SpringOn)
                ShowSpring(false);

            MonoSingleton<EffectMgr>.Instance.Play("DeleteObstacle", transform.localPosition, false, false);
        }

        public List<Pawn> GetTargetPawn(Pawn attacker)
        {
            // Returns a new list of opposing pawns: it skips the attacker itself, completed pawns
            // and the attacker's own team.
            return listPawnOnNode.FindAll(x => x != attacker && x.State != Pawn.eState.Complete && attacker.Owner.TeamIndex != x.Owner.TeamIndex);
        }

        public Pawn GetMyTeamPawn(Pawn pawn)
        {
            // Returns the first other, not yet completed pawn on the same team, or null.
            return listPawnOnNode.Find(x => x != pawn && x.State != Pawn.eState.Complete && pawn.Owner.TeamIndex == x.Owner.TeamIndex);
        }

        /// <summary>
        /// Walks the node's pawns in order and returns the first one that also appears in
        /// listActivePawn, or null when none match or either list is empty.
        /// </summary>
        public Pawn GetPawnOnNode(List<Pawn> listActivePawn)
        {
            for (int i = 0; i < listPawnOnNode.Count; i++)
            {
                for (int j = 0; j < listActivePawn.Count; j++)
                {
                    if (listPawnOnNode[i] == listActivePawn[j])
                        return listPawnOnNode[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Returns a copy, so callers can change the result without touching the node's own list.
        /// </summary>
        public List<Pawn> GetAllPawnOnNode()
        {
            List<Pawn> list = new List<Pawn>();
            list.AddRange(listPawnOnNode);

            return list;
        }

        /// <summary>
        /// The install flag also toggles IsPossibleToInstall and hides the show/hide particles
        /// while the mark is on; without install, only the pointer and number are started or
        /// stopped.
        /// </summary>
        public void ShowMark(bool on, Color color, bool install, int diceValue, int depth = -1)
        {
            if (on)
            {
                if (install)
                {
                    IsPossibleToInstall = true;

                    for (int i = 0; i < listShowHideParticles.Count; i++)
                    {
                        listShowHideParticles[i].gameObject.SetActive(false);
                    }
                }

                SetPointerColor(color, true, diceValue);
            }

            else
            {
                if (install)
                {
                    IsPossibleToInstall = false;

                    for (int i = 0; i < listShowHideParticles.Count; i++)
                    {
                        listShowHideParticles[i].gameObject.SetActive(true);
                    }
                }

                SetPointerColor(color, false, diceValue);
            }
        }
        
        /// <summary>
        /// When play is false it stops the pointer particles, any running flash and the number
        /// sprite. Otherwise diceValue 0 tints and plays the particle pointer, and any other value
        /// shows the number sprite; only -1 and 1 through 6 index the name table.
        /// </summary>
        void SetPointerColor(Color color, bool play, int diceValue)
        {
            if (!play)
            {
                pointer.Stop();
                pointer.gameObject.SetActive(false);

                if (crNumber != null)
                {
                    StopCoroutine(crNumber);
                    crNumber = null;
                }

                number.gameObject.SetActive(false);
                return;
            }

            if (diceValue == 0)
            {
                for (int i = 0; i < listChangeColorParticles.Count; i++)
                {
                    listChangeColorParticles[i].startColor = color;
                }

                pointer.gameObject.SetActive(true);
                pointer.Play();
            }
            else
            {
                number.gameObject.SetActive(true);
                if (diceValue == -1)
                    number.SetSprite(strSprValueName[strSprValueName.Length - 1]);
                else
                    number.SetSprite(strSprValueName[diceValue - 1]);
                number.color = color;

                // Any earlier flash is stopped first, so only one flash coroutine drives the
                // number at a time.
                if (crNumber != null)
                {
                    StopCoroutine(crNumber);
                    crNumber = null;
                }

                // The number prefab must carry a Flash component for this call.
                crNumber = StartCoroutine(number.GetComponent<Flash>().StartFlash());
            }
        }
        
        /// <summary>
        /// With pawns on the node the show argument is ignored: "Work" plays and the mine is
        /// removed after 0.5 seconds, so ShowMine(true) on an occupied node takes the mine away.
        /// Otherwise the mine and MineOn simply follow show.
        /// </summary>
        public void ShowMine(bool show)
        {
            if (listPawnOnNode.Count > 0)
                StartCoroutine("StartMineAni");
            else
            {
                mine.SetActive(show);
                if (show)
                {
                    MonoSingleton<EffectMgr>.Instance.Play("ShowObstacle", transform.localPosition, false, false);

                    aniMine.Play("Show");
                    // Started by name so the hide branch below can cancel it with StopCoroutine by
                    // the same name.
                    StartCoroutine("StartIdleMineAni");
                }

                MineOn = show;
            }

            // Hiding turns off the obstacle loop at once, which is shared by mine and spring, and
            // stops a pending idle start from turning it on again.
            if (!show)
            {
                StopCoroutine("StartIdleMineAni");
                psObstacle.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// MineOn stays true for the half second while "Work" plays, and only then is it cleared.
        /// </summary>
        IEnumerator StartMineAni()
        {
            aniMine.Play("Work");
            yield return new WaitForSeconds(0.5f);

            mine.SetActive(false);
            MineOn = false;
        }

        /// <summary>
        /// Lets "Show" play for 0.5 seconds before switching to "Idle" and turning on the shared
        /// obstacle loop.
        /// </summary>
        IEnumerator StartIdleMineAni()
        {
            yield return new WaitForSeconds(0.5f);

            aniMine.Play("Idle");
            psObstacle.gameObject.SetActive(true);
        }

        /// <summary>
        /// Works like ShowMine for the spring, with the same pawn-count branch and the same shared
        /// obstacle loop.
        /// </summary>
        public void ShowSpring(bool show)
        {
            if (listPawnOnNode.Count > 0)
                StartCoroutine("StartSpringAni");
            else
            {
                spring.SetActive(show);
                if (show)
                {
                    MonoSingleton<EffectMgr>.Instance.Play("ShowObstacle", transform.localPosition, false, false);

                    aniSpring.Play("Show");
                    StartCoroutine("StartIdleSpringAni");
                }

                SpringOn = show;
            }

            if (!show)
            {
                StopCoroutine("StartIdleSpringAni");
                psObstacle.gameObject.SetActive(false);
            }
        }

        public void ShowGoal(bool show)
        {
            goal.SetActive(show);
        }

        IEnumerator StartSpringAni()
        {
            aniSpring.Play("Work");
            yield return new WaitForSeconds(0.5f);

            spring.SetActive(false);
            SpringOn = false;
        }

        IEnumerator StartIdleSpringAni()
        {
            yield return new WaitForSeconds(0.5f);

            aniSpring.Play("Idle");
            psObstacle.gameObject.SetActive(true);
        }

        /// <summary>
        /// Removing the pawn first lets ShowMine take the direct hide path when no other pawn
        /// remains; with deminingOnly the pawn stays, so the mine plays "Work" before it goes.
        /// </summary>
        public void StepOnMine(Pawn pawn, bool deminingOnly)
        {
            if (!deminingOnly)
                DeletePawn(pawn);
            ShowMine(false);
        }

        /// <summary>
        /// Turns the targeting effect on only when it is inactive and turns it off without any
        /// check.
        /// </summary>
        public void ShowFlash(bool show)
        {
            if (show)
            {
                if (psTargeting.gameObject.activeSelf == false)
                {
                    psTargeting.gameObject.SetActive(true);
                }
            }
            else
            {
                psTargeting.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The pawn list is cleared first, so the following ShowMine and ShowSpring hide at once
        /// instead of playing "Work"; diceValue 0 with play false then hides both the pointer and
        /// the number.
        /// </summary>
        public void ResetNode()
        {
            listPawnOnNode.Clear();
            ShowMine(false);
            ShowSpring(false);
            IsPossibleToInstall = false;
            SetPointerColor(Color.white, false, 0);
        }

        /// <summary>
        /// Returns the mine before the spring when both flags are set, and null when neither is
        /// set.
        /// </summary>
        public GameObject GetObstacle()
        {
            if (MineOn)
                return mine;
            else if (SpringOn)
                return spring;

            return null;
        }

        public Vector3 GetPosition()
        {
            // Uses local position, so the result is in the parent's space, raised by
            // Constants.PAWN_Y_POS for placing a pawn on the node.
            return new Vector3(transform.localPosition.x, transform.localPosition.y + Constants.PAWN_Y_POS, transform.localPosition.z);
        }

        public void PlayLineAttack()
        {
            psLineAttack.gameObject.SetActive(true);
            psLineAttack.Play();
            // StopLineAttack is scheduled after the effect's main duration, so each call leads to
            // its own stop and deactivation.
            Invoke("StopLineAttack", psLineAttack.main.duration);
        }

        void StopLineAttack()
        {
            psLineAttack.Stop();
            psLineAttack.gameObject.SetActive(false);
        }

        /// <summary>
        /// Plays the default clip of the Animation component that Awake found in this node's
        /// hierarchy.
        /// </summary>
        public void PlayScaleAni()
        {
            ani.Play();
        }
    }
}
