/*
 * xUnit check of CarController, run one frame at a time in the Menu scene: first keyboard axes,
 * then device tilt, touch and the Jump brake, and finally forceBrake.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CarControllerTests
{
    [Fact]
    public void InputDrivesTheWheelsAndForceBrakeLocksThem()
    {
        using (TestGame game = new TestGame())
        {
            EngineHost.Open("Menu");
            Text speed = GameScenes.Make("speedTextUi", null, typeof(Text)).GetComponent<Text>();
            CarController car = GameScenes.MakeCar("Car", Color.white, false).GetComponent<CarController>();
            car.enabled = true;
            car.mobileInput = false;
            // A speed of 10 m/s along z times 3.6 gives the expected "36 Km/h " label, trailing
            // space included.
            car.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 10f);
            Input.SetAxis("Vertical", 1f);
            Input.SetAxis("Horizontal", -0.5f);
            EngineHost.Frame();

            // Vertical 1 gives 6000 motor torque on both front wheels. Horizontal -0.5 steers -10
            // and a tilt of 0.25 steers 5, so steering scales at 20 degrees per unit of input.
            Assert.Equal(6000f, car.frontLeftWheel.motorTorque);
            Assert.Equal(6000f, car.frontRightWheel.motorTorque);
            Assert.Equal(-10f, car.frontLeftWheel.steerAngle);
            Assert.Equal(0f, car.rearLeftWheel.brakeTorque);
            Assert.Equal("36 Km/h ", speed.text);

            // On the device: tilt steers, a touch drives, and the brake input brakes all four wheels.
            car.mobileInput = true;
            Input.acceleration = new Vector3(0.25f, 0f, 0f);
            // With no touch there is no drive, so motor torque drops to 0, while Jump sets 300
            // brake torque.
            Input.touchCount = 0;
            Input.SetButton("Jump", true);
            EngineHost.Frame();
            Assert.Equal(5f, car.frontRightWheel.steerAngle);
            Assert.Equal(0f, car.frontLeftWheel.motorTorque);
            Assert.Equal(300f, car.rearRightWheel.brakeTorque);

            // forceBrake is expected to set infinite brake torque and zero motor torque on every
            // WheelCollider under the car.
            car.forceBrake();
            foreach (WheelCollider wheel in car.GetComponentsInChildren<WheelCollider>())
            {
                Assert.Equal(Mathf.Infinity, wheel.brakeTorque);
                Assert.Equal(0f, wheel.motorTorque);
            }
        }
    }
}
