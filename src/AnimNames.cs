/// <summary>
/// Названия анимаций гемов
/// </summary>
public enum AnimNames
{
    /// <summary>
    /// None is the zero value, so an unset AnimNames field means no animation.
    /// </summary>
    None,
    /// <summary>
    /// Проигрывается пи кое убийстве гема
    /// </summary>
    BaseDestroy, 
    /// <summary>
    /// Движение вправо
    /// </summary>
    MoveRight, 
    /// <summary>
    /// Движение влево
    /// </summary>
    MoveLeft, 
    /// <summary>
    /// Движение вверх
    /// </summary>
    MoveUp, 
    /// <summary>
    /// Движение вниз
    /// </summary>
    MoveDown,
    /// <summary>
    ///  Проигрывается при подсказке
    /// </summary>
    MoveHint,
    /// <summary>
    /// Трасфомрмуется в спрайт (шоколадка)
    /// </summary>
    ChangeToSprite,
    /// <summary>
    /// Убиваем колонку предмета
    /// </summary>
    DestroyCol,
    /// <summary>
    /// Пауза в анимации
    /// </summary>
    Pause
}

/// <summary>
/// None is the zero default. Both means flipping on both axes.
/// </summary>
public enum BorderFlip
{
    None,
    TopToBottom,
    LeftToRight,
    Both
}
