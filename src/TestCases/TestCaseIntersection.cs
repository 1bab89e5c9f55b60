using UnityEngine;

namespace DalreDex.TestCases
{
    /// <summary>
    /// Test case to debug the formula for predicting a single intersection point
    /// between two objects incorporating a target velocity.
    /// </summary>
    public class TestCaseIntersection : MonoBehaviour
    {
        [SerializeField]
        private GameObject m_ObjectA;

        [SerializeField]
        private GameObject m_ObjectB;

        private Vector3 m_IntersectionPoint;

        [SerializeField]
        private float m_ObjectASpeed = 1.0f;

        [SerializeField]
        private float m_ObjectBSpeed = 1.0f;

        [SerializeField]
        private Vector3 m_ObjectBStartPosition = new Vector3(5, 0, -5);

        // Use this for initialization
        private void Start()
        {
            Reset();
        }

        /// <summary>
        /// Any existing objects are destroyed and recreated so each press of the Reset button
        /// restarts the chase from fixed positions.
        /// </summary>
        private void Reset()
        {
            if (m_ObjectA != null)
            {
                GameObject.Destroy(m_ObjectA);
            }

            m_ObjectA = GameObject.CreatePrimitive(PrimitiveType.Cube);
            // Object A starts at z = -10 heading along +z, so its path is a straight line.
            m_ObjectA.transform.position = new Vector3(0, 0, -10.0f);
            m_ObjectA.transform.forward = new Vector3(0, 0, 1.0f);

            if (m_ObjectB != null)
            {
                GameObject.Destroy(m_ObjectB);
            }

            m_ObjectB = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            m_ObjectB.transform.position = m_ObjectBStartPosition;
            // The prediction uses only the start positions and speeds, so it holds only while both
            // objects keep constant speed and heading.
            m_IntersectionPoint = CalculateIntersectionPoint(
                        m_ObjectA.transform.position,
                        m_ObjectA.transform.forward,
                        m_ObjectASpeed,
                        m_ObjectB.transform.position,
                        m_ObjectBSpeed);

            // If no solution exists the time is 0, the point is A's start and B heads there; if B
            // already sits on that point, normalizing a zero vector gives zero and B stays still.
            m_ObjectB.transform.forward = (m_IntersectionPoint - m_ObjectB.transform.position).normalized;
        }

        // Update is called once per frame
        private void Update()
        {
            // Speed times deltaTime moves both objects in units per second regardless of frame
            // rate.
            m_ObjectA.transform.position += m_ObjectA.transform.forward * (m_ObjectASpeed * Time.deltaTime);
            m_ObjectB.transform.position += m_ObjectB.transform.forward * (m_ObjectBSpeed * Time.deltaTime);
        }

        private void OnGUI()
        {
            if (GUILayout.Button("Reset"))
            {
                Reset();
            }
        }

        private void OnDrawGizmos()
        {
            Gizmos.DrawSphere(m_IntersectionPoint, 0.5f);
        }

        /// <summary>
        /// Extrapolates the target along its heading for the computed time.
        /// </summary>
        private Vector3 CalculateIntersectionPoint(Vector3 a_TargetPosition, Vector3 a_TargetDirection, float a_TargetSpeed, Vector3 a_SourcePosition, float a_SourceSpeed)
        {
            float intersectionTime = CalculateIntersectionTime(a_TargetPosition, a_TargetDirection, a_TargetSpeed, a_SourcePosition, a_SourceSpeed);

            return a_TargetPosition + (a_TargetDirection * (a_TargetSpeed * intersectionTime));
        }

        /// <summary>
        /// Calculates the intersection time between two targets. The intersection time
        /// will be the point in time where the two objects will collide, only taking
        /// their target speed into account and ignoring their acceleration and current speed.
        /// </summary>
        /// <param name="a_TargetPosition">Object A, the target position</param>
        /// <param name="a_TargetDirection">The targets travel direction</param>
        /// <param name="a_TargetSpeed">The speed of the target in units per second</param>
        /// <param name="a_SourcePosition">Object B, the position of the second object</param>
        /// <param name="a_SourceSpeed">Speed of the second object in units per second</param>
        /// <returns>The time in seconds the intersection will occur, 0 if the intersection has no solution.</returns>
        private float CalculateIntersectionTime(Vector3 a_TargetPosition, Vector3 a_TargetDirection, float a_TargetSpeed, Vector3 a_SourcePosition, float a_SourceSpeed)
        {
            float intersectionTime = 0.0f;

            // Calculate difference between target and source position
            Vector3 posDelta = a_TargetPosition - a_SourcePosition;

            // Calculate target velocity by multiplying the direction with its speed (a_TargetDirection * a_TargetSpeed = "Target Velocity" in m/s)
            Vector3 targetVelocity = a_TargetDirection * a_TargetSpeed; 

            // We do not have to take the source velocity into account as we can assume the pursuer
            // is facing at us at the highest possible speed.
            float a = (a_TargetSpeed * a_TargetSpeed) - (a_SourceSpeed * a_SourceSpeed);
            // This is the dot product of posDelta and targetVelocity, written out by component.
            float b = 2.0f * ((posDelta.x * targetVelocity.x) + (posDelta.y * targetVelocity.y) + (posDelta.z * targetVelocity.z));
            float c = posDelta.sqrMagnitude;

            // Solve the "Law of Cosines" for our object velocities
            float insideSqrt = (b * b) - (4.0f * a * c);
            // A negative discriminant means the pursuer can never catch the target, and the time
            // stays 0.
            if (a == 0.0f)
            {
                // Equal speeds leave a linear equation b * t + c = 0.
                if (b != 0.0f)
                {
                    intersectionTime = -c / b;
                }
            }
            else if (insideSqrt >= 0.0f)
            {
                // Calculate possible intersecton times either by using the plus or minus outcome of the square root operation
                // only the positive case is of interest.
                float t1 = (-b + Mathf.Sqrt(insideSqrt)) / (2.0f * a);
                float t2 = (-b - Mathf.Sqrt(insideSqrt)) / (2.0f * a);

                // t1 is chosen only when it is both smaller and positive; otherwise t2 is
                // returned, even if t2 is negative.
                if ((t1 < t2) && (t1 > 0.0f))
                {
                    intersectionTime = t1;
                }
                else
                {
                    intersectionTime = t2;
                }
            }

            return intersectionTime;
        }
    }
}
