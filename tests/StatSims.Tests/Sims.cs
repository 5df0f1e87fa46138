using StatSims.Host;

static class Sims
{
    /// <summary>Opens a sim as the learner does: the master scene, then the sim's menu button.</summary>
    public static Player Open(string simTag, int seed)
    {
        var p = new Player(new PlayerOptions { Quiet = true, Seed = seed });
        p.Start();
        p.Choose(simTag);
        return p;
    }
}
