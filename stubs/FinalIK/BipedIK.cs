// Stand-in for the Final IK library's BipedIK, the parts that CarController.SetRider sets: each solver
// keeps its target and weights (no pose is solved here).
using UnityEngine;

namespace RootMotion.FinalIK
{
    public class IKSolver
    {
        public Transform target;
        public float positionWeight, rotationWeight;
        /// <summary>
        /// The weight is stored as given here, where Final IK clamps it to 0–1.
        /// </summary>
        public void SetIKPositionWeight(float weight) { positionWeight = weight; }
    }

    public class IKSolverFABRIK : IKSolver
    {
        public float tolerance;
        public bool useRotationLimits;
    }

    public class IKSolverLimb : IKSolver
    {
        public enum BendModifier { Animation, Target }
        public float bendModifierWeight;
        public BendModifier bendModifier;
        /// <summary>
        /// The rotation weight is also stored unclamped here, where Final IK clamps it to 0–1.
        /// </summary>
        public void SetIKRotationWeight(float weight) { rotationWeight = weight; }
    }

    public class IKSolverLookAt : IKSolver
    {
        public float bodyWeight, headWeight, eyesWeight;
    }

    public class BipedIKSolvers
    {
        public IKSolverFABRIK spine = new IKSolverFABRIK();
        public IKSolverLimb rightHand = new IKSolverLimb(), leftHand = new IKSolverLimb(), rightFoot = new IKSolverLimb(), leftFoot = new IKSolverLimb();
        public IKSolverLookAt lookAt = new IKSolverLookAt();
    }

    public class BipedIK : MonoBehaviour
    {
        public BipedIKSolvers solvers = new BipedIKSolvers();
    }
}
