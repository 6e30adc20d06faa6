using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives the player's car from the driver's input: throttle to the front wheels, steering, brakes
/// and the speed text. Car prefabs keep it disabled until CountDown enables it at "Go".
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class CarController:MonoBehaviour {

    public WheelCollider frontLeftWheel;
    public WheelCollider frontRightWheel;
    public WheelCollider rearLeftWheel;
    public WheelCollider rearRightWheel;

    [Space(5)]
    [Header("Car Performance Settings")]
    [Tooltip("Power of the Vehicle Engine")]
    public float engineTorque = 600.0f;
    public float brakingPower = 300.0f;
    [Tooltip("Input sensitivity for the sharpness of the steering")]
    public float steeringSensitivity = 20.0f;

    [Header("Input")]
    [Tooltip("Steer with the device tilt and drive while the screen is touched")]
    public bool mobileInput = true;

    public Text SpeedTextUi;

    Rigidbody playerRigidbody;

    float verticalInput;
    float horizontalInput;
    bool brakeInput;

    // Use this for initialization
    void Start() {
        playerRigidbody = GetComponent<Rigidbody>();
        // The car is instantiated at race start, so the speed label is looked up in the scene.
        SpeedTextUi = GameObject.Find("speedTextUi").GetComponent<Text>();
    }

    // Update is called once per frame
    void Update() {
        // 3.6 converts m/s to km/h.
        SpeedTextUi.text = (int)(playerRigidbody.velocity.magnitude * 3.6f) + " Km/h ";
    }

    void FixedUpdate() {
        if (mobileInput) {
            // Tilting the device steers, and any touch on the screen drives forward.
            horizontalInput = Input.acceleration.x;
            verticalInput = Input.touchCount > 0 ? 1.0f : 0.0f;
        } else {
            horizontalInput = Input.GetAxis("Horizontal");
            verticalInput = Input.GetAxis("Vertical");
        }
        brakeInput = Input.GetButton("Jump");

        ApplySteering();
        CheckMotor();
        CheckBrakes();
    }

    void ApplySteering() {
        frontLeftWheel.steerAngle = horizontalInput * steeringSensitivity;
        frontRightWheel.steerAngle = horizontalInput * steeringSensitivity;
    }

    void CheckMotor() {
        // Torque goes to the front wheels only, at ten times engineTorque, as for the bots.
        frontLeftWheel.motorTorque = (engineTorque * verticalInput) * 10f;
        frontRightWheel.motorTorque = (engineTorque * verticalInput) * 10f;
    }

    void CheckBrakes() {
        if (brakeInput) {
            frontRightWheel.brakeTorque = brakingPower;
            frontLeftWheel.brakeTorque = brakingPower;
            rearLeftWheel.brakeTorque = brakingPower;
            rearRightWheel.brakeTorque = brakingPower;
        } else {
            frontRightWheel.brakeTorque = 0;
            frontLeftWheel.brakeTorque = 0;
            rearLeftWheel.brakeTorque = 0;
            rearRightWheel.brakeTorque = 0;
        }
    }

    /// <summary>
    /// Locks all four wheels and cuts the motor. CheckBrakes clears the brakes every FixedUpdate,
    /// so the caller disables this component afterwards.
    /// </summary>
    public void forceBrake() {
        frontLeftWheel.motorTorque = 0;
        frontRightWheel.motorTorque = 0;
        frontRightWheel.brakeTorque = Mathf.Infinity;
        frontLeftWheel.brakeTorque = Mathf.Infinity;
        rearLeftWheel.brakeTorque = Mathf.Infinity;
        rearRightWheel.brakeTorque = Mathf.Infinity;
    }
}
