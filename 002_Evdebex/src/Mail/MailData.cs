using System;
using Evdebex.Database;
using Evdebex.Rewards;
using TelteRex.LitJson;

namespace Evdebex.Mail
{
    /// <summary>
    /// 우편 정보
    /// </summary>
    [DatabaseResult]
    public class MailData
    {
        private MailRewardItem _mailReward;

		/// <summary>
		///우편 시퀀스
		/// </summary>
		[DatabaseColumn( 1 )]
		[JsonAttrib( Name = "MailIdx" )]
		public long MailIdx { get; set; }

		/// <summary>
		/// 보낸 사람의 MemberIDX
		/// </summary>
		[DatabaseColumn( 2 )]
		[JsonAttrib( Name = "FromMemberIdx" )]
		public long FromMemberIdx { get; set; }

		/// <summary>
		/// 우편 서브 타입
		/// </summary>
		[DatabaseColumn( 3 )]
		[JsonAttrib( Name = "MailSubType" )]
		public Int16 MailSubType { get; set; }

		/// <summary>
		/// 메일 내용
		/// </summary>
		[DatabaseColumn( 4 )]
		[JsonAttrib( Name = "MailContent" )]
		public string MailContent { get; set; }

		/// <summary>
		/// 받은 날짜
		/// </summary>
		[DatabaseColumn( 5 )]
		[JsonAttrib( Name = "ReceivedDate" )]
		public DateTime ReceivedDate { get; set; }

		/// <summary>
		/// 보상 정보 : ID
		/// </summary>
		[DatabaseColumn( 6 )]
		[JsonAttrib( Name = "RewardItemID" )]
		public Int32 RewardItemID { get; set; }

		/// <summary>
		/// 보상 정보 : 타입
		/// </summary>
		[DatabaseColumn( 7 )]
		[JsonAttrib( Name = "RewardItemType" )]
		public string RewardItemType { get; set; }

		/// <summary>
		/// 보상 정보 : 값
		/// </summary>
		[DatabaseColumn( 8 )]
		[JsonAttrib( Name = "RewardItemValue" )]
		public Int32 RewardItemValue { get; set; }

		/// <summary>
		/// 보낸 사람
		/// </summary>
		[DatabaseColumn( 9 )]
		[JsonAttrib( Name = "SenderName" )]
		public string SenderName { get; set; }

		/// <summary>
		/// 보낸 사람 프로파일 이미지 URL
		/// </summary>
		[DatabaseColumn( 10 )]
		[JsonAttrib( Name = "SenderProfileImgUrl" )]
		public string SenderProfileImgUrl { get; set; }

		/// <summary>
		/// 우편 만료 일자
		/// </summary>
		[DatabaseColumn( 11 )]
		[JsonAttrib( Name = "ExpireDate" )]
		public DateTime ExpireDate { get; set; }

	    /// <summary>
	    /// Built lazily from the three RewardItem* fields and then cached, so later changes to
	    /// those fields are not reflected in it.
	    /// </summary>
	    public MailRewardItem MailReward
        {
            get
            {
                if (_mailReward == null)
                {
                    _mailReward =
	                    new MailRewardItem
	                    {
		                    ID = RewardItemID,
		                    TYPE = RewardItemType,
		                    VALUE = RewardItemValue
	                    };
                }
                return _mailReward;
            }
        }

        /// <summary>
        /// 광고 정보 여부
        /// </summary>
        public bool IsAdvertisement
        {
            // Sub-type 167 marks advertisement mail; this literal is separate from the MailSubType
            // constants used below.
            get { return this.MailSubType == 167; }
        }

        /// <summary>
        /// 에이전트 동의에 의한 광고 정보 여부
        /// </summary>
        public bool IsAgreedMail
        {
            get { return this.MailSubType == Evdebex.Mail.MailSubType.ADMIN_SYS_MSG; }
        }
    }
}
