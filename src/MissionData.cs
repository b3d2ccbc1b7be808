public enum MissionType
{
	Distance,					//이동거리
	Map,						//맵 갯수를 카운팅
	ExplosionMeteo,				//운석 파괴하기(상시)
	GetTreasure,				//보물획득 (보물상자 먹은 갯수)
	DieCount,					//죽은 횟수
	EnemyKill,					//적기 격추
	UseSpecialSkill,			//특수 기술 사용횟수
	GetNitroItem,				//나이트로 게이지 획득 
	GetMagnetItem,				//자석 아이템 획득
	GetLaserItem,				//레이저 아이템 획득
	PlayCount,					//도전또는 특정던전 도전 횟수
	UsedAssassine,				//어새신 사용횟수
	UsedAssassine2x,			//어새신x2 사용횟수
	UsedNitro5000,				//나이트로 5000 사용횟수
	UsedNitro10000,				//나이트로 10000 사용횟수
	UsedCoin2x,					//획득코인 x2 사용횟수
	UsedTotal2x,				//전체누적 x2 사용횟수
	Boss,						//보스를 격추할때
	BossTotal,					//보스를 격추할때(단일맵에서)
	BossAll,					//전체 보스 격추 달성 횟수
	VisitFriend,				//친구 방문횟수
	SendWing,					//날개 보내기 횟수
	FlyDistance = Distance,
}

public enum MissionClearType
{
	OneTime,						//1회성
	Accumulate,						//누적
	Daily,							//일일
	Weekly,							//주간
	None,
}

public enum RewardType
{
	Coin,							//코인
	Diamond,						//루비
	MapOpen,						//맵 오픈
	Enchant,						//강화재료
	RandomCard,						//일반 랜덤카드
	RandomCardA,					//고급 랜덤카드
	etc,							//나머지 받을 수 없는보상들 
	Money = Coin,
}
