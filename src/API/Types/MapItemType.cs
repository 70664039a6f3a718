namespace CYVANO.API.Types
{
    /// <summary>
    /// Map item kinds. A badge is its category and number ("reactive" 3 is Reactive_03); the names
    /// are also sprite and prefab names.
    /// </summary>
    public enum MapItemType
    {
        Undefined = 0,
        None,
        Beacon,
        Reactive_01,
        Reactive_02,
        Reactive_03,
        Reactive_04,
        Reactive_05,
        Transition_01,
        Transition_02,
        Transition_03,
        Transition_04,
        Transition_05,
        Precious_01,
        Precious_02,
        Precious_03,
        Precious_04,
        Precious_05,
        Exclusive_01,
        Exclusive_02,
        Exclusive_03,
        Exclusive_04,
        Exclusive_05
    }
}
