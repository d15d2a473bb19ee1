public interface ISpecial
{
    bool ActivityComplete { get; }
    float ActivityProgress { get; }
    int FilledSlots { get; }
    int MaxSlots { get; }

    BuildInfo GetBuildInfo();
    void InviteWorker();
    void DismissWorker();
}
