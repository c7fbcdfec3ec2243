/*
 * Draws debug buttons that drive the character controller on kanbanRoot: fade in with each preset
 * or with random arguments, switch to a random pose while it runs, and fade out.
 */
using UnityEngine;

public class Debug_KanbanMusumeUser : MonoBehaviour
{
	public GameObject kanbanRoot;

	void OnGUI()
	{
		if (GUI.Button(new Rect(500,50,250,100),"1. init kanban - preset = none"))
		{			
			kanbanRoot.GetComponent<C4_ZENMELINKanbanMusumeController>().FadeInNow(C4_ZENMELINKanbanMusumeController.InitPreset.None);
		}

		if (GUI.Button(new Rect(500, 150, 250, 100), "1. init kanban - preset = notice page"))
		{
			kanbanRoot.GetComponent<C4_ZENMELINKanbanMusumeController>().FadeInNow(C4_ZENMELINKanbanMusumeController.InitPreset.noticePage);
		}
		
		if (GUI.Button(new Rect(500, 250, 250, 100), "1. init kanban - preset = event page"))
		{
			kanbanRoot.GetComponent<C4_ZENMELINKanbanMusumeController>().FadeInNow(C4_ZENMELINKanbanMusumeController.InitPreset.eventPage);
		}

		if (GUI.Button(new Rect(500, 350, 250, 100), "1. init kanban - custom random"))
		{
			// Shows the monitor with even odds, and picks each pose from any value of its enum.
			kanbanRoot.GetComponent<C4_ZENMELINKanbanMusumeController>().FadeInNow(UnityEngine.Random.value > 0.5f, 
																				GetRandomEnum<C4_ZENMELINKanbanMusumeController.EyeControl>(),
																				GetRandomEnum<C4_ZENMELINKanbanMusumeController.MouthControl>(),
																				GetRandomEnum<C4_ZENMELINKanbanMusumeController.BodyControl>());						
		}

		// below are running.

		if (GUI.Button(new Rect(750, 350, 200, 100), "2. switch to random conbination"))
		{			
			// Writing the public controls directly is enough, because the controller's Update sees
			// the change and cross-fades.
			var kanban = kanbanRoot.GetComponent<C4_ZENMELINKanbanMusumeController>();

			kanban.eyeControl = GetRandomEnum<C4_ZENMELINKanbanMusumeController.EyeControl>();
			kanban.mouthControl = GetRandomEnum<C4_ZENMELINKanbanMusumeController.MouthControl>();
			kanban.bodyControl = GetRandomEnum<C4_ZENMELINKanbanMusumeController.BodyControl>();
		}

		// shutdown
		if (GUI.Button(new Rect(500, 500, 200, 100), "3. shut down kanban"))
		{			
			kanbanRoot.GetComponent<C4_ZENMELINKanbanMusumeController>().FadeOutNow();
		}

	}

	/// <summary>
	/// Picks a uniformly random value of any enum; the int overload of Random.Range excludes its
	/// maximum, so for the four EyeControl values the index runs from 0 to 3.
	/// </summary>
	T GetRandomEnum<T>()
	{
		System.Array values = System.Enum.GetValues(typeof(T));
		return (T)values.GetValue(UnityEngine.Random.Range(0,values.Length));
	}
}
