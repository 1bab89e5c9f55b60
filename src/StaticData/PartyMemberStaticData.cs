/*
 * IDs for party members and their classes, each starting at 0.
 */
namespace DalreDex.StaticData {
    public enum EPartyMemberID {
        Alex = 0,
        MySecondPartyMember,
        MyThirdPartyMember,
    }

    public enum EPartyMemberClassID {
        Magician = 0,
        Priest,
        Squire
    }
}
