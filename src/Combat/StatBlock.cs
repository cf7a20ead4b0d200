/*
 * Holds a character's attack, defence and speed figures, parsed from six comma-separated integers,
 * and sums them into totals.
 */
using System;
using System.Runtime.CompilerServices;

namespace Combat
{
	internal class StatBlock
	{
		public int BaseAttack;
		public int BaseDefense;
		public int BonusAttack;
		public int ItemAttack;
		public int BonusDefense;
		public int Speed;
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public int GetTotalAttack()
		{
			return this.BaseAttack + this.BonusAttack + this.ItemAttack;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public int GetTotalDefense()
		{
			return this.BaseDefense + this.BonusDefense;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public StatBlock(string data)
		{
			// Null input or fewer than six fields leaves every figure at zero.
			if (data == null)
			{
				return;
			}
			string[] array = data.Split(new char[]
			{
				','
			});
			if (array.Length < 6)
			{
				return;
			}
			// A field that fails to parse becomes zero. For example, "10,5,2,3,1,7" gives total
			// attack 15 and total defence 6.
			int.TryParse(array[0], out this.BaseAttack);
			int.TryParse(array[1], out this.BaseDefense);
			int.TryParse(array[2], out this.BonusAttack);
			int.TryParse(array[3], out this.ItemAttack);
			int.TryParse(array[4], out this.BonusDefense);
			int.TryParse(array[5], out this.Speed);
		}
	}
}
