using Xunit;

public class MenuTests
{
    [Fact]
    public void StartOpensTheTutorialFirst()
    {
        var output = HostRun.Play(HostRun.NewDataDir(), "click Start", "wait 5", "wait 2");
        Assert.Contains("[screen] Start/Text: Start", output);
        Assert.Contains("Tutorial step is: 1", output.After("LoadingText: Loading..."));
    }
}
