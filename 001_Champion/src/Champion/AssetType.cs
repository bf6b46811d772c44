namespace Champion
{
	public enum AssetType
	{
		Invalid = 0,

		/// <summary>
		/// Values are implicit; the numbered notes below hold only while the order stays.
		/// </summary>
		Money,						// 1. 돈
		Cash,						// 2. 캐쉬
		EnergyDrink,				// 3. 에너지드링크
		SkillPoint,					// 4. 스킬포인트
		StarDrink,                  // 5. 스타드링크
        OCoin,                      // 6. OCoin
        SCoin,                      // 7. SCoin

		LookChange,					// 8. LookChange

		Wheel,						// 9. Wheel

		GiftReceipt,				// 10. 선물받기
		GymPoint,					// 11. 체력단련소
		KCoin,                      // 12. KCoin
    }

}
