////////////////////////////////////////////////////////////////////////
// ConstInfo.cs
//	Description	: 게임의 전반에 쓰일 영구 상수들의 정의
////////////////////////////////////////////////////////////////////////
using UnityEngine;

//	소켓 CALLBACK 델리게이트
public delegate void SocketCallback(int state, byte[] data);

//	아이템 타입
public enum eItemType
{
	CoinDouble,		// 코인 2배 (사용중)
	ScoreDouble,	// 스코어 2배 (사용중)
	ExpDouble,		// 경험치 2배 (사용중)
	ItemDouble,		// 아이템 2배 (사용중)
	SpecialSkill,
	Assassine,
	Assassine_Double,
	Nitro_3000,
	Nitro_5000,
	Nitro_10000,
};

//	보상 타입
public enum eBonusRewardType
{
	None,
	Coin,
	Diamond,
	Nitro3000,
	Nitro5000,
	Nitro10000,
	Coin2x,
	Score2x,
	Item2x,
	Total2x,
	PowerShot,
	Assassine,
	Assassine2x,
	Enchant,
	NormalRandomCard,
	NormalBodyCard,
	NormalWingsCard,
	NormalOptionCard,
	AdvanceRandomCard,
	AdvanceBodyCard,
	AdvanceWingsCard,
	AdvanceOptionCard,
};

//	어빌리티 타입
public enum eAbilityType
{
	BasePower,	// 기본 파워
	Speed,		// 이동속도
	Magnet,		// 자력
	ExpRate,	// 경험치 배수
	WingPower,	// 날개 파워
	OptionPower	// 옵션 파워
};

//	컨트롤 타입
public enum eControlType
{
	FollowInput,	// 입력에 반응함
	NonFollowInput	// 입력에 반응하지 않음
};

//	총알 발사 패턴
public enum eBulletPattern
{
    None = 0,
	DIRECTIONAL,	// 방향지정
	SPIRAL,			// 나선
	N_WAY,			// 부채꼴
	CIRCLE,			// 원형
	LASER,			// 레이저
}

//	총알 타입
public enum eBulletType
{
	None,
	Speed,		// 전진
	Explosion,	// 폭발 (타겟 추적)
	Chase,		// 유도
	Laser,		// 관통
	Screw,      // 나사선, 회전
	Character,  // 캐릭터 에니메이션용
	Tan,        // 탄막식
	Particle    // 파티클용

};

public enum ePayType
{
	Coin,
	Diamond,
	Enchant,
	Cash
};

//	장비 타입 (4: 장비 칸 전체 지칭)
public enum eEquipType
{
	Body,
	Wings,
	Weapon,
	Special,
	None
};

//	아이템 코드
public enum eItemCode
{
    None = 0,

	Wing = 1,
	Ruby = 2,
	Gold = 3,
	Dice = 4,
	Enchant = 5,
	RandomCard = 6,
	BodyCard = 7,
	WingCard = 8,
	OptionCard = 9,
	
	Pur_Wing = 11,
	Pur_Enchant_01 = 12,
	Pur_Enchant_02 = 13,
	Pur_Enchant_03 = 14,
	Pur_RandomCard = 15,
	Pur_BodyCard = 16,
	Pur_WingCard = 17,
	Pur_OptionCard = 18,
	Pur_Gold_01 = 19,
	Pur_Gold_02 = 20,
	Pur_Gold_03 = 21,
	Pur_Gold_04 = 22,
	
	InApp_Ruby_01 = 25,
	InApp_Ruby_02 = 26,
	InApp_Ruby_03 = 27,
	InApp_Ruby_04 = 28,
	InApp_Ruby_05 = 29,
	InApp_Ruby_06 = 30,
	
	Package_01 = 2000,
	Package_02 = 2001,
	Package_03 = 2002,
	Package_04 = 2003,
	Package_05 = 2004,
	Package_06 = 2005,
	Package_07 = 2006,
	
	InApp_Heart_01 = 2010
}
