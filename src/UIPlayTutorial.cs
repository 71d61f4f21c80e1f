/*
 * Wires a caller-named method to the buttons inside the tutorial panels.
 */
using UnityEngine;

namespace DiceClient
{
    public class UIPlayTutorial : MonoBehaviour
    {
        public GameObject tutorialPanel1;
        public GameObject tutorialPanel2;
        public GameObject tutorialPanel3;
        public GameObject tutorialPanel4;
        public GameObject tutorialPanel5;

        public void OnInit(GameObject obj, string method)
        {
            UIButton uiBtn;
            // One delegate is built against the first MonoBehaviour on obj, so the method must be
            // on that component. The same delegate is added to the first UIButton under panels 1,
            // 3, 4 and 5; panel 2 gets none.
            EventDelegate ed = new EventDelegate(obj.GetComponent<MonoBehaviour>(), method);

            uiBtn = tutorialPanel1.GetComponentInChildren<UIButton>();
            EventDelegate.Add(uiBtn.onClick, ed);

            uiBtn = tutorialPanel3.GetComponentInChildren<UIButton>();
            EventDelegate.Add(uiBtn.onClick, ed);

            uiBtn = tutorialPanel4.GetComponentInChildren<UIButton>();
            EventDelegate.Add(uiBtn.onClick, ed);

            uiBtn = tutorialPanel5.GetComponentInChildren<UIButton>();
            EventDelegate.Add(uiBtn.onClick, ed);
        }
    } 
}
