/*
 * Picks the AI's next attack type by weighted random draw. Either Set overload fills defaultWeight
 * and counterWeight from jab, hook and uppercut preferences. The play-data overload also fills a
 * per-attack table from evade_attack_counts, and when the data has no usable preference it falls
 * back to the target's skills, so SetTarget should come first. Random draws from the table entry
 * for the opponent's current attack when the target is in AvoidIdle, and otherwise from the
 * defaults. GetCounterAttack draws from counterWeight only against an uppercut.
 */
using Evdebex.InGame;
using UnityEngine;
using Evdebex.UserData;
using System.Collections.Generic;
using Evdebex.Skill;

namespace Champion.AI {
	public class RandomAttack : IPlayDataSet {
		Character target;
		Dictionary<AttackType, FilteredRandomWeight<AttackType>> weightTable;

		FilteredRandomWeight<AttackType> defaultWeight = new FilteredRandomWeight<AttackType>();
		FilteredRandomWeight<AttackType> counterWeight = new FilteredRandomWeight<AttackType>();

		public RandomAttack() {

		}

		private static void SetWeight(FilteredRandomWeight<AttackType> weight, int jab, int hook, int uppercut) {
			if(weight == null) {
				return;
			}

			weight.Clear();
			weight.Add(AttackType.Jab, jab);
			weight.Add(AttackType.Hook, hook);
			weight.Add(AttackType.Uppercut, uppercut);
		}

		public void SetTarget(Character boxer) {
			target = boxer;
		}

		public AttackType Random(Evdebex.InGame.BoxerState targetState, Character opponent) {
			// 기본값
			AttackType type = AttackType.Invalid;
			FilteredRandomWeight<AttackType> weight = null;

			// The table entry is used only when an opponent is given and targetState is AvoidIdle;
			// an unset table, no current attack or an empty entry falls through to defaultWeight.
			if(opponent == null) {
				
			} else if(targetState != Evdebex.InGame.BoxerState.AvoidIdle) {
				
			} else {
				AttackAttribute custDistack = opponent.curAttack;
				if(custDistack != null && weightTable != null) {
					weightTable.TryGetValue(custDistack.type, out weight);
				}
			}

			if(weight == null || weight.isEmpty) {
				weight = defaultWeight;
			}

			if(weight != null && !weight.isEmpty) {
				weight.Next(out type);
			}

			// Last fallback when nothing was drawn: Range(0, 3) returns 0 to 2, so the cast yields
			// enum values 1 to 3, e.g. 2 becomes 3.
			if(type == AttackType.Invalid) {
				type = (AttackType)(1 + UnityEngine.Random.Range(0, 3));
			}

			return type;
		}

		public AttackType GetCounterAttack(Champion.Game.IAttackAttribute opponentAttack) {
			AttackType type = AttackType.Invalid;

			if(opponentAttack != null) {
				// Any other attack type, or a null attack, returns Invalid.
				if(opponentAttack.type == AttackType.Uppercut) {
					counterWeight.Next(out type);
				}
			}

			return type;
		}

		public void Set(Evdebex.AI.AiData newData) {
			if(newData == null) {
				return;
			}

			SetDefaultWeight(newData.attackDefault);
		}
		private void SetDefaultWeight(Evdebex.AI.AiAttackData preference) {
			SetWeight(defaultWeight, preference.jab, preference.hook, preference.uppercut);
			// The counter set gives Jab zero weight and copies the hook and uppercut preferences.
			SetWeight(counterWeight, 0, preference.hook, preference.uppercut);
		}

		/// <summary>
		/// Builds one empty weight set per non-Invalid attack type, only once; later calls keep the
		/// existing table.
		/// </summary>
		private void InitWeightTable() {
			if(weightTable != null) {
				return;
			}

			AttackType[] table = EnumUtil<AttackType>.Instance.EnumValues;
			weightTable = new Dictionary<AttackType, FilteredRandomWeight<AttackType>>();
			for(int i = 0; i < table.Length; ++i) {
				AttackType attackType = table[i];
				if(attackType == AttackType.Invalid) {
					continue;
				}

				FilteredRandomWeight<AttackType> weight = new FilteredRandomWeight<AttackType>();
				weightTable.Add(attackType, weight);
			}
		}

		private void SetWeightTable(GamePlayData newData) {
			InitWeightTable();

			int weightIndex = 0;

			AttackType[] table = EnumUtil<AttackType>.Instance.EnumValues;
			for(int i = 0; i < table.Length; ++i) {
				AttackType attackType = table[i];
				if(attackType == AttackType.Invalid) {
					continue;
				}

				FilteredRandomWeight<AttackType> weight = null;
				if(!weightTable.TryGetValue(attackType, out weight)) {
					continue;
				}

				weight.Clear();

				// evade_attack_counts is read as a flat square matrix; with N non-Invalid types,
				// row r uses indices r*N to r*N+N-1, e.g. with three types the second row takes 3,
				// 4 and 5. The array must hold at least N*N entries.
				for(int weightTableIndex = 0; weightTableIndex < table.Length; ++weightTableIndex) {
					AttackType weightTableAttackType = table[weightTableIndex];
					if(weightTableAttackType == AttackType.Invalid) {
						continue;
					}

					weight.Add(weightTableAttackType, newData.evade_attack_counts[weightIndex]);
					++weightIndex;
				}
			}
		}

		public void Set(GamePlayData newData) {
			Evdebex.AI.AiAttackData preference = null;

			if(newData != null) {
				preference = newData.defaultAttack;

				SetWeightTable(newData);
			} else {
				// Null data empties every table entry, so Random then draws from defaultWeight,
				// which Reset leaves untouched.
				Reset();
			}


			// When no usable configured preference exists, it is derived from the target's skills.
			// If the target is also unset, preference stays null and the current weights are kept.
			if(preference == null || !preference.isAvailable) {
				if(target != null) {
					System.Collections.Generic.List<BaseSkillItem> skillList = target.skillSystem.GetAllSkillItem();
					preference = AiManager.AnalyzeMainAttack(skillList);
				}
			}

			if(preference != null) {
				SetDefaultWeight(preference);
			}
		}

		/// <summary>
		/// Clears only the per-attack table; defaultWeight and counterWeight keep their weights.
		/// </summary>
		public void Reset() {
			if(weightTable != null) {
				foreach(var weight in weightTable.Values) {
					if(weight == null) {
						continue;
					}

					weight.Clear();
				}
			}
		}
	}
}
