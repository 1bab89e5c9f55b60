/*
 * Singleton that owns one instance of each utility ability, built at construction from all
 * UtilityAbilityData entries through UtilityAbilityFactory, and tracks the single ability being
 * cast. Abilities call SetIsCastingAbility to claim and release the slot; Update forwards to the
 * active ability's UpdateCasting while the slot is taken.
 */
using System.Collections.Generic;

using DalreDex.Core;
using DalreDex.StaticData;

namespace DalreDex.Dungeon.UtilityAbility
{
    public class UtilityAbilityManager : Singleton<UtilityAbilityManager>
    {
        /// <summary>
        /// Largest vertical offset between caster and object for the object to count as in range.
        /// </summary>
        public const float AbilityCastHeightMaxDifference = 1.0f;
        /// <summary>
        /// Minimum dot product between the facing and the direction to an object for the object to
        /// be selectable.
        /// </summary>
        public const float AbilityCastSelectionDotWidth = 0.707f; // cos(45°)

        public UtilityAbilityManager()
        {
            LoadAllAbilities();
        }

        public void Update()
        {
            if ( m_IsCurrentlyCastingAbility )
            {
                m_CurrentCastingAbility.UpdateCasting();
            }
        }

        private void LoadAllAbilities()
        {
            UtilityAbilityData[] allAbilities = StaticDataManager.GetAllData<UtilityAbilityData>();

            foreach ( UtilityAbilityData abilityData in allAbilities )
            {
                UtilityAbilityBase ability = UtilityAbilityFactory.CreateFromStaticData( abilityData );
                m_AbilityList.Add( ability );
            }
        }
        /// <summary>
        /// Linear search that returns the first ability with a matching ID; if none matches, it
        /// asserts and returns null.
        /// </summary>
        public UtilityAbilityBase GetAbilityByID( EUtilityAbilityID a_AbilityID )
        {
            UtilityAbilityBase foundAbility = null;
        
            foreach ( UtilityAbilityBase ability in m_AbilityList )
            {
                if ( ability.AbilityID == a_AbilityID )
                {
                    foundAbility = ability;
                    break;
                }
            }

            Assert.Check( foundAbility != null, "Could not find utility ability with name " + a_AbilityID + string.Empty );

            return foundAbility;
        }

        public bool GetIsCastingAbility()
        {
            return m_IsCurrentlyCastingAbility;
        }

        /// <summary>
        /// Only one ability may cast at a time: starting asserts the slot is empty, and stopping
        /// asserts it is occupied. The flag follows a_State either way, and stopping does not
        /// compare a_Ability with the ability that holds the slot.
        /// </summary>
        public void SetIsCastingAbility( UtilityAbilityBase a_Ability, bool a_State )
        {
            if ( a_State )
            {
                Assert.Check( m_CurrentCastingAbility == null, "Tried to start casting an utility ability while an utility ability is already being cast" );

                m_CurrentCastingAbility = a_Ability;
            }
            else
            {
                Assert.Check( m_CurrentCastingAbility != null, "Tried to stop casting an ability while there is no active ability" );

                m_CurrentCastingAbility = null;
            }

            m_IsCurrentlyCastingAbility = a_State;
        }

        private List<UtilityAbilityBase>    m_AbilityList = new List<UtilityAbilityBase>();

        private bool                        m_IsCurrentlyCastingAbility = false;
        private UtilityAbilityBase          m_CurrentCastingAbility = null;
    }
}
