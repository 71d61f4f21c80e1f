/*
 * Test scene: on start, it initialises the SoundManager singleton and creates the assigned
 * Navigator with 20.
 */
using UnityEngine;
using DiceClient;

public class TestScene : MonoBehaviour
{
    public GameObject dest;
    public GameObject src;
    public Navigator navi;


    void Start()
    {
        MonoSingleton<SoundManager>.Instance.Oninit();
        navi.Create(20);
    }

    public void Update()
    {
    }
}
