/// <summary>
/// UI resource keys, mostly canvases plus tutorial highlights, coin and hand elements. Values
/// follow declaration order, so inserting a key shifts every later value.
/// </summary>
public enum ResourcesUI
{
	DraggableItem,
	HeroItem,
	CanvasMessage,
	CanvasChooseBenediction,
	CanvasMessageSimple,
	CanvasRecruitTavern,
	CanvasMessageShop,
	CanvasEvent,
	CanvasConfirmation,
	CanvasHowToPlayMenu,
	TutoHandUI,
	CanvasTavern,
	CanvasSettings,
	CanvasTavernHealPopup,
	CanvasOverTime,
	CanvasNoAd,
	CanvasRate,
	CanvasSanctuary,
	CanvasTutoMessage,
	FlyingCoin,
	DailyChestPubPopup,
	TestCanvasChooseClass,
	SummonRoom,
	LeaderLootCanvas,
	HighlightLarge,
	HighlightMedium,
	HighlightSmall,
	HighlightWide,
	TutoShopHighlight,
	TutoButtonHighlight,
}
