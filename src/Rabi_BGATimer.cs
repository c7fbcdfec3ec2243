/*
 * Keeps a scaled clock: each Update multiplies Unity's frame delta by timeScale and adds it to
 * Time, so timeScale 0 freezes it.
 */
using UnityEngine;

public class Rabi_BGATimer : CSingleton<Rabi_BGATimer>
{
    private float deltaTime;
    public float DeltaTime { get { return deltaTime; } }

    private float time;
    public float Time { get { return time; } }

    public float timeScale = 1;

    private void Start()
        {}

    private void Update()
    {
        deltaTime = UnityEngine.Time.deltaTime * timeScale;
        time += deltaTime;
    }
}
