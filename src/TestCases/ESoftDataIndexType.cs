/*
 * Soft data indexes for health, attack and defense values.
 */
namespace DalreDex.TestCases {
    public enum ESoftDataIndexType {
        Health,
        Attack,
        Defense
    }

}
