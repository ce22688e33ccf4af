using UnityEngine;

public class StageManager : MonoBehaviour
{
    public int StageCount;
    public int CurrentStageIndex { get; private set; }

    /// <summary>
    /// Moves to the stage and tells the listeners, with the new index in arg1.
    /// </summary>
    public void GoToStage(int index)
    {
        CurrentStageIndex = index;
        EventManager.TriggerEvent(Events.StageChanged, this, index);
    }
}
