/*
 * Abilities aimed at party members instead of dungeon objects. The shared base loads party effects
 * and an apply type from static data, claims UtilityAbilityManager's slot in StartCasting and
 * releases it in EndCasting; UpdateCasting does nothing, so a subclass must end the cast itself.
 * The All variant spends mana and applies the effects to every member inside StartCasting, while
 * the Single variant opens a party member selection controller and spends mana only when a choice
 * is confirmed.
 */
using DalreDex.Dungeon.UtilityAbility.PartyEffect;
using DalreDex.Party;
using DalreDex.StaticData;
using DalreDex.Core;
using DalreDex.Core.Factory;

namespace DalreDex.Dungeon.UtilityAbility
{
    public abstract class UtilityAbilityPartyTargeted : UtilityAbilityBase
    {
        protected UtilityAbilityPartyTargeted()
        { }

        public sealed override EUtilityAbilityGroup AbilityGroup
        {
            get { return EUtilityAbilityGroup.PartyTargeted; }
        }
        protected PartyManager PartyManager { get; private set; }
        protected PartyMember SourcePartyMember { get; private set; }

        public override void UpdateCasting()
        {
            //Do Nothing. We cast once. End casting is handled later.
        }

        /// <summary>
        /// Both attributes are asserted present. Each PartyEffects entry becomes an effect built by
        /// PartyEffectFactory from its Type property, then loads its remaining properties, and the
        /// array keeps the static data order.
        /// </summary>
        public override void LoadFromStaticData( UtilityAbilityData a_Data )
        {
            base.LoadFromStaticData( a_Data );
         
            Assert.Check( a_Data.Attributes.HasValue( EUtilityAbilityAttribute.PartyEffectApplyType ),
                          "Party targeted effect must specify the PartyEffectApplyType field in attributes. AbilityID: " + a_Data.AbilityID );
            m_ApplyType = a_Data.Attributes.GetValue<EPartyEffectApplyType>( EUtilityAbilityAttribute.PartyEffectApplyType );

            Assert.Check( a_Data.Attributes.HasValue( EUtilityAbilityAttribute.PartyEffects ),
                          "Party Targeted effect must specify the PartyEffects field in 'Attributes'. AbilityID: " + a_Data.AbilityID );

            var effectEntries = a_Data.Attributes.GetValue<UtilityAbilityData.AttributeData.PartyEffectEntry[]>( EUtilityAbilityAttribute.PartyEffects );

            m_Effects = new PartyEffectBase[effectEntries.Length];
            int index = 0;
            foreach ( var effectEntry in effectEntries )
            {
                var newEffect = PartyEffectFactory.Construct( effectEntry.GetValue<EPartyEffectType>( EPartyEffectProperty.Type ) );

                newEffect.LoadProperties( effectEntry );

                m_Effects[index] = newEffect;

                ++index;
            }
        }

        /// <summary>
        /// The slot is claimed first, so OnStartCasting may call EndCasting right away, as the All
        /// variant does; the properties are set before OnStartCasting so subclasses can use them.
        /// </summary>
        public void StartCasting( PartyManager a_PartyManager, PartyMember a_SourcePartyMember )
        {
            UtilityAbilityManager.GetInstance().SetIsCastingAbility( this, true );

            PartyManager = a_PartyManager;
            SourcePartyMember = a_SourcePartyMember;

            OnStartCasting( a_PartyManager );
        }

        protected abstract void OnStartCasting( PartyManager a_PartyManager );

        protected void EndCasting()
        {
            // OnEndCasting runs before the slot is released.
            OnEndCasting();

            UtilityAbilityManager.GetInstance().SetIsCastingAbility( this, false );
        }
        protected virtual void OnEndCasting()
        { }


        /// <summary>
        /// StartCasting does not charge mana; each subclass decides when to call this.
        /// </summary>
        protected void ConsumeCastingCost()
        {
            SourcePartyMember.Stats.ConsumeMana( ManaCost );
        }
        /// <summary>
        /// Applies every effect in order, whatever the apply type.
        /// </summary>
        protected void PerformEffects( PartyMember a_PartyMember )
        {
            foreach ( PartyEffectBase effect in m_Effects )
            {
                effect.PerformEffect( a_PartyMember );
            }
        }
        /// <summary>
        /// AllAvailable is true if any effect applies to the member. FirstRequired lets only the
        /// first effect decide, so the list needs at least one entry. Any other value asserts and
        /// returns false.
        /// </summary>
        protected bool HasEffectOn( PartyMember a_PartyMember )
        {
            bool hasEffect = false;
            switch ( m_ApplyType )
            {
                case EPartyEffectApplyType.AllAvailable:
                {
                    foreach ( PartyEffectBase effect in m_Effects )
                    {
                        if ( effect.HasEffect( a_PartyMember ) )
                        {
                            hasEffect = true;
                            break;
                        }
                    }

                }break; //case EPartyEffectApplyType.AllAvailable:

                case EPartyEffectApplyType.FirstRequired:
                {
                    hasEffect = m_Effects[0].HasEffect( a_PartyMember );

                }break; //case EPartyEffectApplyType.FirstRequired:

                default: Assert.Fail( "Unknown party effect apply type " + m_ApplyType ); break;
            }

            return hasEffect;
        }

        private EPartyEffectApplyType m_ApplyType;
        private PartyEffectBase[] m_Effects;
    }

    [UtilityAbilityType( EUtilityAbilityType.PartyEffectAll )]
    public class UtilityAbilityPartyTargetedAll : UtilityAbilityPartyTargeted
    {
        public UtilityAbilityPartyTargetedAll()
        {
        }

        protected override void OnStartCasting( PartyManager a_PartyManager )
        {
            // Mana is spent once, not once per member, and the whole cast starts and ends within
            // this call.
            ConsumeCastingCost();

            foreach ( PartyMember member in a_PartyManager.GetPartyMembers() )
            {
                PerformEffects( member );
            }

            EndCasting();
        }
    }

    [UtilityAbilityType( EUtilityAbilityType.PartyEffectSingle )]
    public class UtilityAbilityPartyTargetedSingle : UtilityAbilityPartyTargeted
    {
        public UtilityAbilityPartyTargetedSingle()
        {
        }

        protected override void OnStartCasting( PartyManager a_PartyManager )
        {
            // Created for each cast and destroyed in OnEndCasting; its confirm and cancel
            // callbacks decide how the cast finishes.
            m_SelectionController = new UserInterface.Controller.PartyMemberSelectionController();
            m_SelectionController.Config( a_PartyManager, OnPartyMemberSelectionConfirmed, OnPartyMemberSelectionCanceled, PartyMemberIsSelectable );
        }

        private void OnPartyMemberSelectionConfirmed( StaticData.EPartyMemberID a_SelectedPartyMember )
        {
            PartyMember selectedPartyMember = PartyManager.GetPartyMemberByID( a_SelectedPartyMember );

            // Mana is spent only after a member is confirmed.
            ConsumeCastingCost();
            PerformEffects( selectedPartyMember );

            EndCasting();
        }

        /// <summary>
        /// Offers only members on whom HasEffectOn reports an effect under the configured apply
        /// type.
        /// </summary>
        protected virtual bool PartyMemberIsSelectable( PartyMember a_PartyMember )
        {
            return HasEffectOn( a_PartyMember );
        }

        private void OnPartyMemberSelectionCanceled()
        {
            // Cancelling ends the cast without spending mana.
            EndCasting();
        }

        protected override void OnEndCasting()
        {
            base.OnEndCasting();

            // Runs on both the confirm and cancel paths because both call EndCasting.
            m_SelectionController.Destroy();
            m_SelectionController = null;
        }

        private UserInterface.Controller.PartyMemberSelectionController m_SelectionController = null;
    }
}
