/*
 * Empty component: its Start and Update methods both do nothing.
 */
using Unity.MLAgents;
using UnityEngine;

public class CarAcademy : MonoBehaviour {
    void Start() {
    }

    void Update() {

    }
}
