/*
 * Builds the gear option-change cost table and the price scaling around it. Build stores each row
 * by OptionChangeID and also appends it to one of three static lists chosen by its sub-grade.
 * GetGearOptionChange picks a list by a gear's premium type and matches Gear_Grade against the
 * gear's rarity. Fix-rate rows are not indexed; they are searched in the loaded container, and
 * CalcPrice and CalcOCoin scale base amounts by a row's rates. Release has to run before a
 * rebuild, because Build only appends to the static lists.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Evdebex.Xml;

namespace Evdebex.GameItem
{
	/// <summary>
	/// ギアオプション変更テーブル
	/// </summary>
	public class GearOptionChangeTable : BaseTable<int, GearOptionChange, GearOptionChangeContainer, GearOptionChangeTable>
	{
        /// <summary>
        /// These lists are static, so every instance shares them. Build fills them in XML order and
        /// Release empties them.
        /// </summary>
        public static List<GearOptionChange> listGradeNormal = new List<GearOptionChange>();
        public static List<GearOptionChange> listGradePremium = new List<GearOptionChange>();
        public static List<GearOptionChange> listGradeOmega = new List<GearOptionChange>();

		/// <summary>
		/// ビルドする
		/// </summary>
		/// <param name="message">メッセージ</param>
		/// <param name="container">コンテナ</param>
		/// <param name="checkValidity">チェックするかどうか</param>
		/// <returns>ビルドに成功したかどうか</returns>
		protected override bool Build(ref string message, GearOptionChangeContainer container, bool checkValidity)
		{
			for( int i=0; i<container.items.Count; i++ )
			{
                var data = container.items[i];
				
				// NULLチェック
				if( data == null )
				{					
					message += string.Format( "Build Failed : {0}\n", XmlFileName );
					message += string.Format( "  [Cause: ShopItemData is Null]\n" );					
					return false;
				}
								
				// 既にデータが存在していないかチェック
				if( !items.ContainsKey( data.OptionChangeID ) )
				{
                    items.Add(data.OptionChangeID, data);

                    // A row whose sub-grade is not one of these three types is still stored by ID,
                    // but it joins no list, so GetGearOptionChange can never return it.
                    switch (data.Gear_SubGrade)
                    {
                        case PremiumGearType.Normal:
                            listGradeNormal.Add(data);
                            break;
                        case PremiumGearType.Omega:
                            listGradeOmega.Add(data);
                            break;
                        case PremiumGearType.Premium:
                            listGradePremium.Add(data);
                            break;
                    }

				}
				else
				{
					// The first duplicate ID stops the build with false. Rows added before it stay
					// in items and in the static lists.
					message += string.Format( "Build Failed : {0}\n", XmlFileName );
					message += string.Format( "  [Cause: Duplicate Product ID : {0}]\n", data.OptionChangeID);
					return false;
				}
			}
			
			return true;
		}

        /// <summary>
        /// This is a linear search that returns the first row in XML order whose Gear_Grade equals
        /// the gear's rarity. For example, an Omega gear of rarity 3 gets the first Omega row with
        /// Gear_Grade 3. It returns null when there is no match or when premiumGear is none of the
        /// three types.
        /// </summary>
        public GearOptionChange GetGearOptionChange(GearItemData data)
        {
            switch (data.premiumGear)
            {
                case PremiumGearType.Normal: 
                    return GearOptionChangeTable.listGradeNormal.Find(o => o.Gear_Grade == data.rarity);
                case PremiumGearType.Omega:
                    return GearOptionChangeTable.listGradeOmega.Find(o => o.Gear_Grade == data.rarity);
                case PremiumGearType.Premium:
                    return GearOptionChangeTable.listGradePremium.Find(o => o.Gear_Grade == data.rarity);
            }
            return null;
        }

		/// <summary>
		/// テーブルを空にする
		/// </summary>
		public override void Release()
		{
			Items.Clear();
            // The static lists are cleared as well. Without this, a rebuild would append a second
            // copy of each row, and Find would keep returning the older copy.
            if (listGradeNormal != null)
            {
                listGradeNormal.Clear();
            }

            if (listGradeOmega != null)
            {
                listGradeOmega.Clear();
            }

            if (listGradePremium != null)
            {
                listGradePremium.Clear();
            }
		}

        /// <summary>
        /// 固定値のレートをゲットよ
        /// </summary>
        /// <param name="Grade"></param>
        /// <param name="PixOption"></param>
        /// <returns></returns>
        public GearOptionFixRate GetGearOptionFixRate(int Grade, int PixOption)
        {
            // Returns the first fix-rate row that matches both Grade and PixOption, or null. The
            // Calc methods treat null as "no scaling".
            return this.ContainerInstance.optionFixRate.Find(x => x.Grade == Grade && x.PixOption == PixOption);
        }

        /// <summary>
        /// 固定値をもとに価格を計算
        /// </summary>
        /// <param name="optionFixRate"></param>
        /// <param name="price"></param>
        /// <returns></returns>
        public int CalcPrice(GearOptionFixRate optionFixRate, int price)
        {
            // With no fix-rate row, the base price is returned unchanged.
            if (optionFixRate == null)
                return price;
            // The math runs in decimal so that binary rounding cannot push a whole result up by
            // one. For example, price 100 at rate 1.1 gives exactly 110, while double math gives
            // 110.00000000000001 and would round up to 111. Fractions always round up; for
            // example, 99 at 1.15 is 113.85, which becomes 114. The cast back to int throws
            // OverflowException when the result exceeds int range.
            return (int)System.Math.Ceiling((decimal)price * (decimal)optionFixRate.PriceRate);
        }

        /// <summary>
        /// 固定値からoptionChangeDataのoptionChangeの金額と解体オーシンを計算
        /// </summary>
        /// <param name="optionFixRate"></param>
        /// <param name="ocoin"></param>
        /// <returns></returns>
        public int CalcOCoin(GearOptionFixRate optionFixRate, int ocoin)
        {
            if (optionFixRate == null)
                return ocoin;
            // This works the same way as CalcPrice but uses OCoinRate. For example, 25 O-coins at
            // rate 1.5 is 37.5, which becomes 38.
            return (int)System.Math.Ceiling((decimal)ocoin * (decimal)optionFixRate.OCoinRate);
        }

        /// <summary>
        /// The value change's (cash tab) price and O-coin for the locked options: the fix-rate rows hold one price
        /// rate and one O-coin rate, so these scale the value change's base amounts the same way.
        /// </summary>
        public int CalcValuePrice(GearOptionFixRate optionFixRate, int price)
        {
            return CalcPrice(optionFixRate, price);
        }

        /// <summary>
        /// This gives the same result as CalcOCoin for the same inputs.
        /// </summary>
        public int CalcValueOCoin(GearOptionFixRate optionFixRate, int ocoin)
        {
            return CalcOCoin(optionFixRate, ocoin);
        }
	}
}
