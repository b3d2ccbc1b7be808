using UnityEngine;
using System;


[Serializable]
public class InAppInfo 
{
	// 인앱 구매 상품가 구하기 
	public string _Name;
	/// <summary>
	/// Prices are kept as display text; _PriceValue holds the numeric amount.
	/// </summary>
	public string _Price_1;
	public string _Price_2;

	public eItemCode _ItemCode;
	public int _InAppValue;
	public int _ItemValue;
	public int _PriceValue;

	public string _FBproductId;

	public string _FBSKU;
	public string _FBINDOSKU;
}

[Serializable]
public class PromotionInfo//프로모션 클래스
{
	/// <summary>
	/// Index identifies the promotion entry apart from its display name.
	/// </summary>
	public string Name;
	public int Index;
	public string PackageName;//마켓에서 구별되는 이름
	public Texture Icon;//프로모션 팝업에 뜨는 아이콘
	public Texture Image;//큰 그림
	public bool isAvailible;//특정 국가만 이용할 수 있도록
	public bool isKakao;//카카오 아이템
	public bool isBAND;
}
