using System;

/// <summary>
/// Флаг состояния гема
/// </summary>
[Flags]
public enum GemFlag
{
    /// <summary>
    /// Пустое состояние.
    /// </summary>
    None = 1 << 0,
    /// <summary>
    /// Первый цвет гема.
    /// </summary>
    Color1 = 1 << 1,
    /// <summary>
    /// Второй цвет гема.
    /// </summary>
    Color2 = 1 << 2,
    /// <summary>
    /// Гем третьего цвета.
    /// </summary>
    Color3 = 1 << 3,
    /// <summary>
    /// Гем четвертого цвета.
    /// </summary>
    Color4 = 1 << 4,
    /// <summary>
    /// Гем пятого цвета.
    /// </summary>
    Color5 = 1 << 5,
    /// <summary>
    /// Базовый гем.
    /// </summary>
    Base = 1 << 6,
    /// <summary>
    /// Гем разрушает строку.
    /// </summary>
    DelRow = 1 << 7,
    /// <summary>
    /// Гем разрушает колонну.
    /// </summary>
    DelCol = 1 << 8,
    /// <summary>
    /// Гем разрушает диагональ.
    /// </summary>
    DelDiag = 1 << 9,
    /// <summary>
    /// Алмазный гем.
    /// </summary>
    DelDiamond = 1 << 10,
    /// <summary>
    /// Гем крест3.
    /// </summary>
    Cross3 = 1 << 11,
    /// <summary>
    /// Гем крест3 - диагональный.
    /// </summary>
    Cross3Diag = 1 << 12,
    /// <summary>
    /// Ледышка.
    /// </summary>
    Ice = 1 << 13,
    /// <summary>
    /// Гем с осоностью к падению.
    /// </summary>
    Gravity = 1 << 14,
    /// <summary>
    /// Гем для автоликвидации.
    /// </summary>
    AutoDestruct = 1 << 15,
    /// <summary>
    /// Возможность перемещения для гема.
    /// </summary>
    Swapable = 1 << 16,
    /// <summary>
    /// Гем многоцветный.
    /// </summary>
    MultiColor = 1 << 17,
    /// <summary>
    /// Гем крадущий любой другой гем противоположным.
    /// </summary>
    Thief = 1 << 18
}
