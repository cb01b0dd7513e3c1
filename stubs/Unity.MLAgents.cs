// A plain stand-in for ML-Agents (Unity.MLAgents and Unity.MLAgents.Sensors), which can't be had
// here: only the members that the scripts use. The host calls the agent's hooks in the order that
// ML-Agents would and reads the observations.
using System.Collections.Generic;
using UnityEngine;

namespace Unity.MLAgents
{
    public class Agent : MonoBehaviour
    {
        public virtual void Initialize() { }
        public virtual void OnEpisodeBegin() { }
        public virtual void CollectObservations(Sensors.VectorSensor sensor) { }
        public virtual void OnActionReceived(float[] vectorAction) { }
        public virtual void Heuristic(float[] actionsOut) { }
    }

    public class Academy
    {
        public static Academy Instance { get; } = new Academy();
        public EnvironmentParameters EnvironmentParameters { get; } = new EnvironmentParameters();
    }

    public class EnvironmentParameters { }
}

namespace Unity.MLAgents.Sensors
{
    public class VectorSensor
    {
        public readonly List<float> observations = new List<float>();
        public void AddObservation(float observation) => observations.Add(observation);
    }
}
