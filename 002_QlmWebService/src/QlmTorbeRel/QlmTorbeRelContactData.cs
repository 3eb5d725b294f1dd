/*
 * Holds lead status and lifecycle values, which AddUser applies only to contacts not found by
 * email.
 */
namespace QlmTorbeRel
{
    public class QlmTorbeRelContactData
    {
        public string leadStatus;
        public string lifecycleState;
    }
}
