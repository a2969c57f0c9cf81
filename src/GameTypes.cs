using UnityEngine;

//游戏状态
public enum EGameState { Start, Play, Pause, Over }

//游戏模式（与模式卡片的序号一致）
public enum EGameMode { Normal, Worn, Ice, Dark }

//障碍物种类（与 GameParam 平台表的七列权重一致）
public enum EBarriers { Normal, Spine, MovePlat, NSpider, FSpider, NBee, FBee }

//食品：0~9 食物，11~19 物品，21 起为 buff
public enum EFood
{
    Egg = 0,
    BeeRoom = 5,
    Snow = 11, Star, Gold00, Gold01, Gold02, Rotary,
    buff_Magnet = 21, buff_Shield, buff_Hat
}

public delegate void InVoidOutVoid();
public delegate void DrawPoint(Vector3 v);
