/*
 * Runs one player-controlled unit's turn as a small state machine. An action menu comes first;
 * picking move or cast installs a selector tool, and the tool's finished result becomes a queued
 * order. The constructor pushes OnInputEvent onto the input handler stack. OnDestroyInstance
 * switches to Finished, a state with no hooks, and removes that handler. Orders are collected
 * locally and are only appended to the unit's order manager in OnTurnCompleted. The turn is
 * completed with the sum of the orders' recharge modifiers.
 */
using System;
using System.Collections.Generic;
using DalreDex.BattleSystem.BattleAbility;
using DalreDex.BattleSystem.Grid;
using DalreDex.BattleSystem.Pathing;
using DalreDex.BattleSystem.Unit;
using DalreDex.BattleSystem.Unit.Orders;
using DalreDex.Core;
using DalreDex.Core.State;
using DalreDex.InputSystem;
using DalreDex.Localization;
using DalreDex.UserInterface;
using DalreDex.UserInterface.Controller;
using DalreDex.BattleSystem.Turn.SelectorTool;
using UnityEngine;

namespace DalreDex.BattleSystem.Turn
{
	public class TurnHandlerPlayer : TurnHandlerBase
	{
		#region State
		private enum State
		{
			SelectAction,
			MoveAction,
			SelectAbility,
			SelectAbilityTarget,

			Finished,
		}
		#endregion State

		private enum MoveActionType
		{
			AttackMove,
			DefendMove,
		}

		const string ATTACK_MOVE_ICON = "UserInterface/Images/AttackMoveIcon";
		const string DEFEND_MOVE_ICON = "UserInterface/Images/DefendMoveIcon";
		const string CAST_ABILITY_ICON = "UserInterface/Images/CastAbilityIcon";
		const string IDLE_ICON = "UserInterface/Images/IdleIcon";

		/// <summary>
		/// Set by the attack or defend menu handler and read only when the path tool finishes, to
		/// choose between an attack-move and a defend-move order.
		/// </summary>
		private MoveActionType m_CurrentMoveActionType;
		/// <summary>
		/// Assigned by the ability menu entry just before entering SelectAbilityTarget, whose enter
		/// hook reads it to pick a targeting tool.
		/// </summary>
		private BattleAbilityBase m_SelectedAbility;

		private FiniteStateMachine<State> m_StateMachine = new FiniteStateMachine<State>();
		private InputLink m_InputLink = new InputLink();

		private TurnHandlerActionSelectionController m_ActionChoiceController;

		private List<OrderBase> m_OrderQueue = new List<OrderBase>();
		/// <summary>
		/// Grid cell the unit will occupy once every queued order has run. It seeds each selector
		/// tool and starts as the unit's own position.
		/// </summary>
		private AxialCoordinate m_OrderStartPosition;

		private SelectorToolBase m_ActiveSelectorTool;

		public TurnHandlerPlayer(BattleUnit a_BattleUnit) : base(a_BattleUnit)
		{
			SetupStateMachine();
			// Every player turn begins with the unit's movement points fully restored.
			ActiveUnit.Statistics.RestoreAllMovementPoints();

			// Add input-capture
			MonoSingleton<InputManager>.GetInstance().AddToInputHandlerStack(ref m_InputLink, OnInputEvent);

			SetOrderStartPosition(ActiveUnit.GridPosition);
		}

		protected override void OnDestroyInstance()
		{
			base.OnDestroyInstance();

			// The state change comes before the input handler is removed from the stack.
			m_StateMachine.ChangeState(State.Finished);
			MonoSingleton<InputManager>.GetInstance().RemoveFromInputHandlerStack(ref m_InputLink);
		}

		public override void Update(float a_DeltaTime)
		{
			base.Update(a_DeltaTime);

			if (m_ActiveSelectorTool != null)
			{
				// Only a live selector tool needs per-frame updates; menus run without them.
				m_ActiveSelectorTool.Update(a_DeltaTime);
			}
		}

		protected override void OnTurnCompleted()
		{
			base.OnTurnCompleted();

			// Add the orders that the user has selected to the end of the Units order queue. They should be specific for the Unit
			foreach (OrderBase order in m_OrderQueue)
			{
				// Orders are appended in the order they were queued, behind anything the unit
				// already has.
				ActiveUnit.OrderManager.SendOrder(order, BattleUnitOrderManager.EOrderQueuePlacement.AppendEndOfQueue);
			}
		}

		#region Input
		private void EndTurn()
		{
			// Unhiglight all tiles
			MonoSingleton<BattleManager>.GetInstance().Grid.HighlightAllTiles(ETileHighlightType.None);

			CloseSelectActionMenu();
			SetTurnCompleted(CalculateRechargeTimeModifierUnit());
		}

		/// <summary>
		/// Sums each queued order's modifier; with no orders it uses 1.0. Example: modifiers 0.4
		/// and 0.3 give 0.7, an empty queue gives 1.0, and a single order whose modifier is 0 gives
		/// 0, not the default.
		/// </summary>
		private float CalculateRechargeTimeModifierUnit()
		{
			float turnRechargeTimeModifier = 0.0f;

			if (m_OrderQueue.Count > 0)
			{
				foreach (OrderBase order in m_OrderQueue)
				{
					turnRechargeTimeModifier += order.GetTurnRechargeTimeModifier();
				}
			}
			else
			{
				turnRechargeTimeModifier = 1.0f;
			}

			return turnRechargeTimeModifier;
		}

		private EInputHandled OnInputEvent(InputData a_InputData)
		{
			// Every path through this method returns Yes, whatever state or tool is active.
			if (m_StateMachine.HasCurrentState())
			{
				if (m_ActiveSelectorTool != null)
				{
					// If in selector-tool mode, then send input to selector tool and wait for receive the tool's result
					var toolResult = m_ActiveSelectorTool.HandleInput(a_InputData);
					if (toolResult == SelectorToolBase.EInputHandleResult.ToolFinished)
					{
						switch (m_StateMachine.GetCurrentState())
						{
							case State.MoveAction:
							{
								// The cast holds because MoveAction's enter hook is what creates a
								// SelectorToolPath. The cursor's selected cell becomes the new
								// order start position.
								SendMoveActionOrder(((SelectorToolPath)m_ActiveSelectorTool).GetPath(), MonoSingleton<BattleManager>.GetInstance().SelectionManager.SelectedGridCoordinate);
								EndTurn();
								break;
							}
							case State.SelectAbilityTarget:
							{
								Vector3 worldTargetPosition = GetAbilityTargetPosition();
								// Casting does not move the unit, so the current start position is
								// passed back unchanged.
								QueueOrder(new OrderCastAbility(m_SelectedAbility, worldTargetPosition), m_OrderStartPosition);
								EndTurn();
								break;
							}
							default:
							{
								Assert.Fail("Unknown action");
								break;
							}
						}
					}
					else if (toolResult == SelectorToolBase.EInputHandleResult.ToolCanceled)
					{
						// Close tool and return to previous state
						m_StateMachine.ChangeState(State.SelectAction);
					}
				}
				else
				{
					// Without a tool, only SelectAbility reacts here, and only to Cancel,
					// returning to the action menu.
					switch (m_StateMachine.GetCurrentState())
					{
						case State.SelectAbility:
						{
							if (a_InputData.HasInputEvent(EInputEvent.Cancel) == true)
							{
								m_StateMachine.ChangeState(State.SelectAction);
							}
							break;
						}
					}
				}
			}
			return EInputHandled.Yes;
		}

		private void SendMoveActionOrder(TilePathChainWaypoints a_PathWaypoints, AxialCoordinate a_Destination)
		{
			switch (m_CurrentMoveActionType)
			{
				case MoveActionType.AttackMove:
				{
					QueueOrder(new OrderAttackMove(a_PathWaypoints), a_Destination);
					break;
				}
				case MoveActionType.DefendMove:
				{
					QueueOrder(new OrderDefendMove(a_PathWaypoints), a_Destination);
					break;
				}
				default:
				{
					Assert.Fail("Unknown MoveActionType " + m_CurrentMoveActionType);
					break;
				}
			}
		}

		private void OpenSelectActionMenu()
		{
			// Each call creates a new controller; CloseSelectActionMenu is the matching teardown.
			m_ActionChoiceController = new TurnHandlerActionSelectionController();

			m_ActionChoiceController.AddAction(ELabelID.BattleSystem_AttackMove, OrderMenuAttackMoveOptionSelected, ATTACK_MOVE_ICON, ELabelID.BattleSystem_AttackMove_Description);
			m_ActionChoiceController.AddAction(ELabelID.BattleSystem_DefendMove, OrderMenuDefendMoveOptionSelected, DEFEND_MOVE_ICON, ELabelID.BattleSystem_DefendMove_Description);
			m_ActionChoiceController.AddAction(ELabelID.BattleSystem_CastAbility, OrderMenuCastAbilityOptionSelected, CAST_ABILITY_ICON, ELabelID.BattleSystem_CastAbility_Description);
			m_ActionChoiceController.AddAction(ELabelID.BattleSystem_Idle, OrderMenuIdleOptionSelected, IDLE_ICON, ELabelID.BattleSystem_Idle_Description);
		}

		private void CloseSelectActionMenu()
		{
			// The null check lets this run twice harmlessly, once from the SelectAction leave hook
			// and once from EndTurn.
			if (m_ActionChoiceController != null)
			{
				m_ActionChoiceController.Destroy();
				m_ActionChoiceController = null;
			}
		}

		private void OrderMenuAttackMoveOptionSelected()
		{
			// This will change to the new state MoveAction which will open the path choose screen and so on
			m_StateMachine.ChangeState(State.MoveAction);
			// The type is set after the state change. The path tool built on entry uses only the
			// unit and start position, and the type is read only when the tool finishes.
			m_CurrentMoveActionType = MoveActionType.AttackMove;
		}

		private void OrderMenuDefendMoveOptionSelected()
		{
			// This will change to the new state MoveAction which will open the path choose screen and so on
			m_StateMachine.ChangeState(State.MoveAction);
			m_CurrentMoveActionType = MoveActionType.DefendMove;
		}

		private void OrderMenuCastAbilityOptionSelected()
		{
			// This will change the state to SelectAbility, 
			// where the player should be able to select which of the Units abilities the Unit should cast
			m_StateMachine.ChangeState(State.SelectAbility);
		}

		private void OrderMenuIdleOptionSelected()
		{
			// Immediately send idle-order and end turn
			QueueOrder(new OrderIdle(0.5f), m_OrderStartPosition);
			EndTurn();
		}

		private void QueueOrder(OrderBase a_Order, AxialCoordinate a_BattleUnitPositionAfterOrder)
		{
			// Register the order in the cached QueueOrder-list to later be send to the BattleUnit
			m_OrderQueue.Add(a_Order);
			// The next order's tool starts from where this order leaves the unit.
			SetOrderStartPosition(a_BattleUnitPositionAfterOrder);
		}

		private void SetOrderStartPosition(AxialCoordinate a_GridPosition)
		{
			m_OrderStartPosition = a_GridPosition;
		}
		#endregion Input

		#region StateMachine
		private void SetupStateMachine()
		{
			// Each state registers an enter hook, no second hook, and a leave hook.
			m_StateMachine.AddState(State.SelectAction, OnEnterSelectAction, null, OnLeaveSelectAction);
			m_StateMachine.AddState(State.MoveAction, OnEnterAttackMoveAction, null, OnLeaveAttackMoveAction);
			m_StateMachine.AddState(State.SelectAbility, OnEnterSelectAbility, null, OnLeaveSelectAbility);
			m_StateMachine.AddState(State.SelectAbilityTarget, OnEnterSelectAbilityTarget, null, OnLeaveSelectAbilityTarget);
			m_StateMachine.AddState(State.Finished, null, null, null);

			// Entering SelectAction here opens the action menu and highlights the unit's tile
			// while the handler is still being constructed.
			m_StateMachine.ChangeState(State.SelectAction);
		}

		#region SelectAction
		private void OnEnterSelectAction(State a_PreviousState)
		{
			MonoSingleton<BattleManager>.GetInstance().Grid.HighlightTile(ActiveUnit.GridPosition, ETileHighlightType.SelectedUnit);
			OpenSelectActionMenu();
		}

		private void OnLeaveSelectAction()
		{
			CloseSelectActionMenu();
		}
		#endregion SelectAction

		#region MoveAction
		/// <summary>
		/// Registered for MoveAction, so it builds the path tool for both attack and defend moves.
		/// </summary>
		private void OnEnterAttackMoveAction(State a_PreviousState)
		{
			// Create the SelectorToolPath
			m_ActiveSelectorTool = new SelectorToolPath(ActiveUnit, m_OrderStartPosition);
		}

		private void OnLeaveAttackMoveAction()
		{
			m_ActiveSelectorTool.Destroy();
			m_ActiveSelectorTool = null;
		}
		#endregion MoveAction

		#region SelectAbility
		private void OnEnterSelectAbility(State a_PreviousState)
		{
			m_ActionChoiceController = new TurnHandlerActionSelectionController();

			foreach (BattleAbilityBase ability in ActiveUnit.Abilities.GetAbilities())
			{
				// Copied into a local so each menu lambda keeps its own ability.
				var abilityReference = ability;
				m_ActionChoiceController.AddAction(ability, () =>
				{
					m_SelectedAbility = abilityReference;
					m_StateMachine.ChangeState(State.SelectAbilityTarget);
				}, ActiveUnit.Statistics.GetCurrentMana() >= ability.StaticData.CastingCost);
			}

			m_ActionChoiceController.AddAction(ELabelID.Generic_Back, () =>
			{
				m_StateMachine.ChangeState(State.SelectAction);
				}, ATTACK_MOVE_ICON, ELabelID.Generic_Back_Description);
		}

		private void OnLeaveSelectAbility()
		{
			m_ActionChoiceController.Destroy();
		}
		#endregion SelectAbility

		#region SelectAbilityTarget
		private void OnEnterSelectAbilityTarget(State a_PreviousState)
		{
			switch (m_SelectedAbility.StaticData.TargetType)
			{
				case EBattleAbilityTargetType.Point:
				{
					// Range is truncated by the int cast, so a range of 3.7 becomes 3. The tool
					// also gets the ability's largest area of effect.
					m_ActiveSelectorTool = new SelectorToolGridPoint(ActiveUnit, m_OrderStartPosition, (int)m_SelectedAbility.StaticData.Range, m_SelectedAbility.GetBiggestAreaOfEffect());
					break;
				}
				case EBattleAbilityTargetType.Directional:
				{
					Assert.Check(m_SelectedAbility.HasProjectile(), "Ability is directionally targeted but no projectile");
					// A directional tool needs the projectile, whose collider width (x) is passed
					// as the tool's width.
					m_ActiveSelectorTool = new SelectorToolDirectional(ActiveUnit, m_OrderStartPosition, (int)m_SelectedAbility.StaticData.Range, m_SelectedAbility.GetBiggestAreaOfEffect(), m_SelectedAbility.StaticData.Projectile.ColliderSize.x);
					break;
				}
				default:
				{
					Assert.Fail("Unknown TargetType '" + m_SelectedAbility.StaticData.TargetType + "' for SelectAbilityTarget (TurnHandlerPlayer) ");
					break;
				}
			}
		}

		private void OnLeaveSelectAbilityTarget()
		{
			m_ActiveSelectorTool.Destroy();
			m_ActiveSelectorTool = null;
		}

		private Vector3 GetAbilityTargetPosition()
		{
			BattleSelectionCursor selectionCursor = MonoSingleton<BattleManager>.GetInstance().SelectionManager;
			// BoundToGrid snaps to the world position of the selected cell, while Free uses the
			// raw cursor position.
			switch (selectionCursor.SelectionMode)
			{
				case BattleSelectionCursor.ESelectionMode.BoundToGrid:
				{
					AxialCoordinate targetGridPos = selectionCursor.SelectedGridCoordinate;
					return MonoSingleton<BattleManager>.GetInstance().Grid.GetWorldPositionForGridPosition(targetGridPos);
				}
				case BattleSelectionCursor.ESelectionMode.Free:
				{
					return selectionCursor.CursorPosition;
				}
				default:
				{
					Assert.Fail("Unknown selection cursor selection mode " + selectionCursor.SelectionMode);
					// Vector3.zero is returned only after the failed assertion for an unhandled
					// mode.
					return Vector3.zero;
				}
			}
		}
		#endregion SelectAbilityTarget
		#endregion StateMachine
	}
}
