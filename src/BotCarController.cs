/*
 * Drives an AI car with a Rigidbody and four WheelColliders around the shared TrackPath.nodeList.
 * Start copies the suspension and grip settings into the wheels. Each FixedUpdate steers toward
 * the current node and lets the raycast sensors override the steering to avoid obstacles. It then
 * sets the brakes, adds downforce that grows with speed and applies motor torque, with a stuck
 * timer that first reverses and then respawns the car. OnTriggerEnter advances currentNode and a
 * crossed-node counter, and DistanceCrossed exposes that counter.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Rigidbody))]
public class BotCarController:MonoBehaviour {

    public WheelCollider frontLeftWheel;
    public WheelCollider frontRightWheel;
    public WheelCollider rearLeftWheel;
    public WheelCollider rearRightWheel;

    /// <summary>
    /// Last downforce magnitude computed by ApplyDownForce.
    /// </summary>
    float force;

    [Space(5)]
    [Header("Car Performance Settings")]
    [Tooltip("Power of the Vehicle Engine")]
    public float engineTorque = 600.0f;
    public float brakingPower = 300.0f;
    [Tooltip("Input sensitivity for the sharpness of the steering")]
    public float steeringSensitivity = 20.0f;
    [Tooltip("Increase for longer suspension, vehicle will ride higher")]
    public float frontSuspHeight = 0.3f;
    public float rearSuspHeight = 0.3f;
    [Tooltip("Raise this value to tighten the suspension, Lower the value to loosen the suspension")]
    public float suspSpring = 35000;
    [Tooltip("Raise this value to quicken the suspension response")]
    public float suspDamping = 1200f;
    public float suspTarget = 0.5f;
    public float frontForwardGrip = 2.0f;
    public float frontSideGrip = 1.5f;
    public float rearForwardGrip = 2.0f;
    public float rearSideGrip = 1.65f;
    public float downForce = 3.0f;

    [Header("Bot Sensors")]
    public float sensorLength = 4.0f;
    public Vector3 frontSensorPosition = new Vector3(0.0f, 0.2f, 1.5f);
    public float frontSideSensorPosition = 0.6f;
    public float frontSensorAngle = 30.0f;

    /// <summary>
    /// Holds two different measures: Update stores the speed magnitude scaled by 2.237, and
    /// FixedUpdate overwrites it with the signed forward velocity that the stuck check reads.
    /// </summary>
    public float speed;

    Rigidbody botRigidbody;
    Transform thisTransform;
    public Transform centerOfMassTransform;

    float verticalInput;
    float horizontalInput;
    bool brakeInput;

    [Space(5)]
    [Header("AI settings(after update all vars became private xD)")]
    List<Transform> nodeList;
    /// <summary>
    /// Index into nodeList of the node the car steers toward; it wraps from the last node back to
    /// 0.
    /// </summary>
    int currentNode;
    /// <summary>
    /// Count of target nodes reached; it never wraps, so it keeps growing across laps.
    /// </summary>
    int disCrossed;

    bool avoiding = false;
    /// <summary>
    /// Time spent with forward speed below 0.1; cleared when the car moves or respawns.
    /// </summary>
    float stuckSeconds;
    /// <summary>
    /// Reverse time used in the stuck sequence; cleared only on respawn.
    /// </summary>
    float reverseSeconds;

    Vector3 stuckRangeCurrentPoint;

    public int DistanceCrossed {
        get {
            return disCrossed;
        }
    }

    // Use this for initialization
    void Start() {

        // nodeList must already be populated here, because steering indexes it on every physics
        // step.
        nodeList = TrackPath.nodeList;

        // This sets the global default for every Rigidbody created afterward, not only this car.
        Physics.defaultSolverIterations = 24;
        thisTransform = transform;

        botRigidbody = GetComponent<Rigidbody>();

        //Find the center of mass, rotate the CenterOfMass game object to position it at a lower center point frame the bottom of the car, this will help prevent vehicle rotation rollover.
        if (centerOfMassTransform != null) {
            // The marker's localPosition becomes the Rigidbody's local center of mass. The two
            // only line up when the marker is a direct child of the car root.
            botRigidbody.centerOfMass = centerOfMassTransform.transform.localPosition;
        } else if (centerOfMassTransform == null) {
            Debug.LogError("You need to find the Center Of Mass object and assign it to the CarController.cs script");
        }

        frontLeftWheel.suspensionDistance = frontSuspHeight;
        frontRightWheel.suspensionDistance = frontSuspHeight;
        rearLeftWheel.suspensionDistance = rearSuspHeight;
        rearRightWheel.suspensionDistance = rearSuspHeight;

        // JointSpring is a struct, so each wheel gets its own copy of these values.
        JointSpring jointSpr = new JointSpring();
        jointSpr.damper = suspDamping;
        jointSpr.spring = suspSpring;
        jointSpr.targetPosition = suspTarget;

        frontLeftWheel.suspensionSpring = jointSpr;
        frontRightWheel.suspensionSpring = jointSpr;
        rearLeftWheel.suspensionSpring = jointSpr;
        rearRightWheel.suspensionSpring = jointSpr;

        // Front and rear curves share one slip shape and differ only in stiffness, taken from the
        // grip fields. Each curve rises to extremumValue at extremumSlip, then falls to
        // asymptoteValue at asymptoteSlip.
        WheelFrictionCurve fLeftForwardFriction = new WheelFrictionCurve();
        WheelFrictionCurve fLeftSidewaysFriction = new WheelFrictionCurve();
        WheelFrictionCurve rLeftForwardFriction = new WheelFrictionCurve();
        WheelFrictionCurve rLeftSidewaysFriction = new WheelFrictionCurve();

        fLeftForwardFriction.extremumSlip = 0.4f;
        fLeftForwardFriction.extremumValue = 1.0f;
        fLeftForwardFriction.asymptoteSlip = 0.8f;
        fLeftForwardFriction.asymptoteValue = 0.5f;

        fLeftSidewaysFriction.extremumSlip = 0.2f;
        fLeftSidewaysFriction.extremumValue = 1.0f;
        fLeftSidewaysFriction.asymptoteSlip = 0.5f;
        fLeftSidewaysFriction.asymptoteValue = 0.75f;

        rLeftForwardFriction.extremumSlip = 0.4f;
        rLeftForwardFriction.extremumValue = 1.0f;
        rLeftForwardFriction.asymptoteSlip = 0.8f;
        rLeftForwardFriction.asymptoteValue = 0.5f;

        rLeftSidewaysFriction.extremumSlip = 0.2f;
        rLeftSidewaysFriction.extremumValue = 1.0f;
        rLeftSidewaysFriction.asymptoteSlip = 0.5f;
        rLeftSidewaysFriction.asymptoteValue = 0.75f;

        fLeftForwardFriction.stiffness = frontForwardGrip;
        fLeftSidewaysFriction.stiffness = frontSideGrip;
        rLeftForwardFriction.stiffness = rearForwardGrip;
        rLeftSidewaysFriction.stiffness = rearSideGrip;

        frontLeftWheel.forwardFriction = fLeftForwardFriction;
        frontLeftWheel.sidewaysFriction = fLeftSidewaysFriction;
        // The left-named curves also go to the right wheels, so both wheels on an axle grip the
        // same.
        frontRightWheel.forwardFriction = fLeftForwardFriction;
        frontRightWheel.sidewaysFriction = fLeftSidewaysFriction;

        rearLeftWheel.forwardFriction = rLeftForwardFriction;
        rearLeftWheel.sidewaysFriction = rLeftSidewaysFriction;
        rearRightWheel.forwardFriction = rLeftForwardFriction;
        rearRightWheel.sidewaysFriction = rLeftSidewaysFriction;

    }

    // Update is called once per frame
    void Update() {
        if (botRigidbody != null) {
            speed = (botRigidbody.velocity.magnitude * 2.237f);
        }
    }

    void FixedUpdate() {
        // Negative when rolling backward, so reversing also counts as stuck below.
        speed = Vector3.Dot(GetComponent<Rigidbody>().velocity, transform.forward);

        // ApplySteering runs before Sensors, so it reads the avoiding flag from the previous step.
        // While that flag is set, the wheels keep the last steer angle until Sensors writes a new
        // one.
        ApplySteering();
        Sensors();

        // Runs after Sensors and sets the brake torque on every wheel from brakeInput on each
        // step.
        CheckBrakes();
        ApplyDownForce();

        // Trace: after 3 s below 0.1 the car reverses until reverseSeconds passes 1.2, then drives
        // forward again. If it is still below 0.1 at 6.5 s, it respawns. Reversing keeps speed
        // negative, so stuckSeconds keeps rising through it. reverseSeconds is not cleared when
        // the car gets moving, so a later stuck spell skips reversing once that budget is spent,
        // until a respawn.
        if (speed < 0.1f) {                                //if car is stuck behind something
            stuckSeconds += Time.fixedDeltaTime;
            if (stuckSeconds >= 3f && reverseSeconds <= 1.2f) {
                CheckMotor(-1f);                        //start revesing, and steer at the same side to go back without colliding
                reverseSeconds += Time.fixedDeltaTime;
                // With the steer angle negated, backing up swings the nose toward the node's side.
                ApplySteeringInverse();
            } else if (stuckSeconds >= 6.5f) {          //if wasn't able to move, then respawn car
                Respawn();
                stuckSeconds = 0;
                reverseSeconds = 0;
            } else {
                CheckMotor();
            }
        } else {
            CheckMotor();
            stuckSeconds = 0;
        }
    }

    /// <summary>
    /// Casts up to five rays of sensorLength from near the front of the car and sums the hits into
    /// avoidMultiplier. A right-side hit pushes it negative (steer left) and a left-side hit pushes
    /// it positive. Straight rays weigh 1 and angled rays 0.5. An angled ray is cast only when its
    /// side's straight ray hits no collider at all, including ignored ones.
    /// </summary>
    void Sensors() {
        RaycastHit hit;
        Vector3 sensorStartPoint = transform.position;
        sensorStartPoint += transform.forward * frontSensorPosition.z;
        sensorStartPoint += transform.up * frontSensorPosition.y;
        float avoidMultiplier = 0;
        avoiding = false;

        //right front sensor
        sensorStartPoint += transform.right * frontSideSensorPosition;
        if (Physics.Raycast(sensorStartPoint, transform.forward, out hit, sensorLength)) {
            // Colliders tagged Dirt, Tracker or node never cause a swerve.
            if (!hit.collider.CompareTag("Dirt") && !hit.collider.CompareTag("Tracker") && !hit.collider.CompareTag("node")) {
                avoiding = true;
                avoidMultiplier -= 1.0f;
                Debug.DrawLine(sensorStartPoint, hit.point);
            }
        } else if (Physics.Raycast(sensorStartPoint, Quaternion.AngleAxis(frontSensorAngle, transform.up) * transform.forward, out hit, sensorLength)) {
            if (!hit.collider.CompareTag("Dirt") && !hit.collider.CompareTag("Tracker") && !hit.collider.CompareTag("node")) {
                avoiding = true;
                avoidMultiplier -= 0.5f;
                Debug.DrawLine(sensorStartPoint, hit.point);
            }
        }

        //left front sensor
        sensorStartPoint -= transform.right * frontSideSensorPosition * 2;
        if (Physics.Raycast(sensorStartPoint, transform.forward, out hit, sensorLength)) {
            if (!hit.collider.CompareTag("Dirt") && !hit.collider.CompareTag("Tracker") && !hit.collider.CompareTag("node")) {
                avoiding = true;
                avoidMultiplier += 1.0f;
                Debug.DrawLine(sensorStartPoint, hit.point);
            }
        } else if (Physics.Raycast(sensorStartPoint, Quaternion.AngleAxis(-frontSensorAngle, transform.up) * transform.forward, out hit, sensorLength)) {
            if (!hit.collider.CompareTag("Dirt") && !hit.collider.CompareTag("Tracker") && !hit.collider.CompareTag("node")) {
                avoiding = true;
                avoidMultiplier += 0.5f;
                Debug.DrawLine(sensorStartPoint, hit.point);
            }
        }

        //forward front sensor
        if (avoidMultiplier == 0) {
            // This runs only when the side hits cancel out or both sides are clear. The ray starts
            // back in the middle, and the side is chosen from the hit normal's sign along the car's
            // right.
            sensorStartPoint += transform.right * frontSideSensorPosition;
            // Example: a wall whose face points toward the car's left has a normal with a negative
            // right component. That gives −1, a full left steer of −steeringSensitivity degrees.
            if (Physics.Raycast(sensorStartPoint, transform.forward, out hit, sensorLength)) {
                if (!hit.collider.CompareTag("Dirt") && !hit.collider.CompareTag("Tracker") && !hit.collider.CompareTag("node")) {
                    avoiding = true;
                    if (Vector3.Dot(hit.normal, transform.right) < 0) {
                        avoidMultiplier = -1;
                    } else {
                        avoidMultiplier = +1;
                    }
                    Debug.DrawLine(sensorStartPoint, hit.point);
                }
            }
        }

        if (avoiding) {
            // The multiplier lies between −1 and 1, so with the default 20 the wheels turn by at
            // most 20 degrees; a single angled hit gives 10.
            frontLeftWheel.steerAngle = steeringSensitivity * avoidMultiplier;
            frontRightWheel.steerAngle = steeringSensitivity * avoidMultiplier;
        } else {
            frontRightWheel.brakeTorque = 0;
            frontLeftWheel.brakeTorque = 0;
            rearLeftWheel.brakeTorque = 0;
            rearRightWheel.brakeTorque = 0;
        }
    }

    void OnTriggerEnter(Collider col) {
        // Only the current target's trigger counts, so nodes must be reached in order and skipped
        // ones change nothing.
        if (col.gameObject.transform.Equals(nodeList[currentNode])) {
            if (currentNode == nodeList.Count - 1) {
                currentNode = 0;
            } else {
                currentNode++;
            }
            disCrossed++;
        }
    }

    void ApplySteering() {
        if (avoiding) {
            return;
        }
        Vector3 relativeVector = transform.InverseTransformPoint(nodeList[currentNode].position);
        // x divided by the distance is the node's sideways share of its direction, within −1..1.
        // Example: a node 5 right and 5 ahead gives 5/7.07 ≈ 0.71, about 14 degrees with the
        // default 20. If the pivot sits exactly on the node, the distance is zero and the result
        // is NaN.
        float steerAngle = (relativeVector.x / relativeVector.magnitude) * steeringSensitivity;
        frontLeftWheel.steerAngle = steerAngle;
        frontRightWheel.steerAngle = steerAngle;
    }

    void ApplySteeringInverse() {
        Vector3 relativeVector = transform.InverseTransformPoint(nodeList[currentNode].position);
        float steerAngle = ((relativeVector.x / relativeVector.magnitude) * steeringSensitivity) * -1;
        frontLeftWheel.steerAngle = steerAngle;
        frontRightWheel.steerAngle = steerAngle;
    }

    /// <summary>
    /// Puts the car on the previous node (the last one when currentNode is 0) and faces it at the
    /// current target, so it resumes the same path segment.
    /// </summary>
    void Respawn() {
        if (currentNode == 0) {
            transform.position = nodeList[nodeList.Count - 1].position;
        } else {
            transform.position = nodeList[currentNode - 1].position;
        }
        transform.LookAt(nodeList[currentNode].position);
    }

    void CheckMotor(float direction = 1.0f) {
        // Front-wheel drive: the default 600 gives 6000 on each front wheel, and direction −1
        // gives the same torque in reverse.
        frontLeftWheel.motorTorque = (engineTorque * direction) * 10f;
        frontRightWheel.motorTorque = (engineTorque * direction) * 10f;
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

    public void forceStopWheels() {
        // CheckBrakes sets this back to 0 on its next run, so the lock holds only once FixedUpdate
        // stops, as when the component is disabled.
        frontRightWheel.brakeTorque = Mathf.Infinity;
        frontLeftWheel.brakeTorque = Mathf.Infinity;
        rearLeftWheel.brakeTorque = Mathf.Infinity;
        rearRightWheel.brakeTorque = Mathf.Infinity;
    }

    void ApplyDownForce() {
        // Downforce grows with the square of speed. At 10 units/s and the default 3, the force is
        // 3 × 100 = 300, pushed along the car's down at its pivot.
        force = downForce * botRigidbody.velocity.sqrMagnitude;
        botRigidbody.AddForceAtPosition(force * -thisTransform.up, thisTransform.position);
    }
}
