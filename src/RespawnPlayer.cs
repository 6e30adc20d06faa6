/*
 * Returns the car to the track when it stops making progress. FixedUpdate times how long the car
 * stays near one spot, Respawn moves it back one path node and freezes it, and Update restores
 * control once delayRespawn runs out.
 */
using System.Collections.Generic;
using UnityEngine;


public class RespawnPlayer : MonoBehaviour
{

    //Respawn points from track path
    [Tooltip("Respawn points from track path")]
    List<Transform> nodeList;

    float stuckSeconds = 0.0f;
    Vector3 stuckRangeCurrentPoint;

    /// <summary>
    /// Update acts on this only while CarController is disabled. Respawn sets it to 0.75, so
    /// control and zero brake torque return 0.75 seconds later.
    /// </summary>
    float delayRespawn = 30.0f;

    void Start()
    {
        nodeList = TrackPath.nodeList;
    }

    void Update()
    {
        delayRespawn -= Time.deltaTime;
        if (delayRespawn <= 0 && !GetComponent<CarController>().enabled)
        {
            GetComponent<CarController>().enabled = true;
            GetComponent<CarController>().frontRightWheel.brakeTorque = 0.0f;
            GetComponent<CarController>().frontLeftWheel.brakeTorque = 0.0f;
            GetComponent<CarController>().rearLeftWheel.brakeTorque = 0.0f;
            GetComponent<CarController>().rearRightWheel.brakeTorque = 0.0f;
        }
    }

    private void FixedUpdate()
    {
        if (stuckSeconds == 0.0f)
        {
            // The anchor is offset 2 units in x and z, about 2.83 units away and inside the 3-unit
            // radius, so a car that barely moves keeps adding time and is respawned after more
            // than 7.5 seconds.
            stuckRangeCurrentPoint = new Vector3(transform.position.x + 2, 0.0f, transform.position.z + 2);
        }

        Vector3 carPosition = new Vector3(transform.position.x, 0.0f, transform.position.z);

        // Time only accrues while CarController is enabled, so during the post-respawn freeze the
        // timer resets.
        if (Vector3.Distance(stuckRangeCurrentPoint, carPosition) < 3.0f && GetComponent<CarController>().enabled)
        {
            stuckSeconds += Time.fixedDeltaTime;
            if (stuckSeconds > 7.5f)
            {
                Respawn();
            }
        }
        else
        {
            stuckSeconds = 0.0f;
        }


    }

    public void Respawn()
    {
        int activePoint = gameObject.GetComponent<LapManager>().ActivePoint;
        //put the car on the track path point before the active one
        if (activePoint == 0)
        {
            // ActivePoint 0 wraps to the last node; e.g. with 20 nodes the car goes to node 19 and
            // faces node 0.
            transform.position = nodeList[nodeList.Count - 1].position;
        }
        else
        {
            transform.position = nodeList[activePoint - 1].position;
        }

        transform.LookAt(nodeList[activePoint].position);

        //reset the speed
        GetComponent<CarController>().SpeedTextUi.text = "0 Km/h ";

        //make the brake temporaly more effective
        GetComponent<CarController>().frontRightWheel.brakeTorque = 100000;
        GetComponent<CarController>().frontLeftWheel.brakeTorque = 100000;
        GetComponent<CarController>().rearLeftWheel.brakeTorque = 100000;
        GetComponent<CarController>().rearRightWheel.brakeTorque = 100000;

        GetComponent<CarController>().enabled = false;
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
        delayRespawn = 0.75f;

        stuckSeconds = 0.0f;
    }

}
