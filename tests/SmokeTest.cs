using UnityEngine;
using Xunit;

public class SmokeTest : GameTest
{
    [Fact]
    public void AimAndFire()
    {
        Load(Scenes.Hunt);
        MoveTargetScript target = All<MoveTargetScript>()[0];
        Host.Step(30);
        Aim(target.transform.position);
        Program.Press("Stand");
        Program.Press("Fire");
        Host.Step(30);
        Assert.True(target.isDead(), string.Join("\n", output));
        Assert.Empty(Errors);
    }
}
