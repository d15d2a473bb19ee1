/// <summary>
/// DoSomething variant whose only change is to use the shared doSomeUI panel.
/// </summary>
public class RockObstacle : DoSomething
{
	protected override void SetYourUI()
	{
		ui = Gui.instance.doSomeUI;
	}
}
