using UnityEngine;
using Xunit;

public class PinControllerTests
{
    [Fact]
    public void PinIsDownOnlyWhenMovedBeyondTolerance()
    {
        Engine.Reset();
        var moved = Host.Pin(1, new Vector3(0, 0, 0));
        var nudged = Host.Pin(2, new Vector3(1, 0, 0));
        var tilted = Host.Pin(3, new Vector3(2, 0, 0));
        Host.Run(Host.Frame);
        // A move of 0.06 is past the tolerance and a move of 0.04 is inside it.
        moved.transform.position += new Vector3(0, 0, 0.06f);
        nudged.transform.position += new Vector3(0, 0, 0.04f);
        tilted.transform.rotation = Quaternion.Euler(30, 0, 0);
        Host.Run(Host.Frame);
        Assert.Equal((true, false, false), (moved.isDown, nudged.isDown, tilted.isDown));
    }

    [Fact]
    public void ResetPinStandsItBackWhereItStarted()
    {
        Engine.Reset();
        var pin = Host.Pin(1, new Vector3(1, 0, 2));
        var body = pin.GetComponent<Rigidbody>();
        Host.Run(Host.Frame);
        pin.transform.position += new Vector3(0.5f, 0, 0);
        pin.transform.rotation = Quaternion.Euler(90, 0, 0);
        body.isKinematic = true;
        Host.Run(Host.Frame);
        Assert.True(pin.isDown);
        pin.resetPin();
        Assert.Equal((new Vector3(1, 0, 2), Quaternion.Euler(0, 0, 0), false, false),
            (pin.transform.position, pin.transform.rotation, pin.isDown, body.isKinematic));
    }
}
