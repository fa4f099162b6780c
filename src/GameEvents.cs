/// <summary>
/// Список событий геймплея
/// </summary>
public enum GameEvents
{
    /// <summary>
    /// Свайп гема
    /// </summary>
    SwipeGem,
    /// <summary>
    /// Клик по тайлу
    /// </summary>
    ClickOnTile ,
    /// <summary>
    /// Клик по рецепту
    /// </summary>
    ClickOnRecipe,
    /// <summary>
    /// Клик по окуляру с "+"
    /// </summary>
    ClickOnTurns,
    /// <summary>
    /// Событие запуска всех анимаций
    /// </summary>
    PlayAnimations,
    /// <summary>
    /// Событие как закончился свайп
    /// </summary>
    SwipeGemAnimationDone,
    /// <summary>
    /// Событие, что автоматическое убийство гемов закончилось
    /// </summary>
    AutoCycleDone,
    /// <summary>
    /// Событие что мы доиграли шаг и можем убивать гемы
    /// </summary>
    AutoCycleWaitToAnimationDestroy,
    /// <summary>
    /// Событие лога, про изменение счета
    /// </summary>
    ChangeScore,
    /// <summary>
    /// Событие лога, изменения денег
    /// </summary>
    ChangeMoney,
    /// <summary>
    /// Событие лога, изменения колва ходов
    /// </summary>
    ChangeTurn,
    /// <summary>
    /// Событие лога, изменения состояния игры
    /// </summary>
    ChangeGameState,
    /// <summary>
    /// Старт игры
    /// </summary>
    GameStart,
    /// <summary>
    /// Переключаемся туда сюда между камерами анимации
    /// </summary>
    CameraToggle,
    /// <summary>
    /// Остановить все анимации подсказок, на рецепте
    /// </summary>
    StopAllHelpersAnim,
    /// <summary>
    /// Рисуем доску
    /// </summary>
    DrawBoard,
    /// <summary>
    /// Загрузка всего уровня на UI
    /// </summary>
    LoadSessionToUI,
    /// <summary>
    /// Загрузка уровня по номеру
    /// </summary>
    LoadSessiontickByNumber,
    /// <summary>
    /// Загрузка списка локального хранилища
    /// </summary>
    LoadLocalSessions,
    /// <summary>
    /// Загрузка из локального хранилища уровней
    /// </summary>
    LoadLocalLevels,
    /// <summary>
    /// Загрузка из локального хранилища уровней уже загруженных 
    /// </summary>
    LoadLocalInGameLevels,

    /// <summary>
    /// Загрузка списка уровней с сервера
    /// </summary>
    LoadServerSessions,
    /// <summary>
    /// Загрузка списка уровней с сервера
    /// </summary>
    LoadServerLevels,
    /// <summary>
    /// Загрузить сервер или локальный уровень
    /// </summary>
    LoadLevelByPath,
    /// <summary>
    /// Админское сообщение
    /// </summary>
    AdminMessage,
    /// <summary>
    /// Очитска админского сообщения
    /// </summary>
    AdminMessageClear,
    /// <summary>
    /// Событие админки, редактирования гема
    /// </summary>
    AdminGemEdit,
    /// <summary>
    /// Событие админки редактирования рецепта
    /// </summary>
    AdminRecipeEdit,
    /// <summary>
    /// Событие редактирования настроек 
    /// </summary>
    AdminLevelSettingEdit,
    /// <summary>
    /// Событие показа диалогового окна сохранения уровня локально
    /// </summary>
    ShowSaveLocalLevel,
    /// <summary>
    /// Событие сохранения уровня локально
    /// </summary>
    SaveLocalLevel,
    /// <summary>
    /// Событие показа диалогового окна сохранения сессии локально
    /// </summary>
    ShowSaveLocalSession,
    /// <summary>
    /// Событие сохранения сессии локально
    /// </summary>
    SaveLocalSession,
    /// <summary>
    /// событие AI найди ход
    /// </summary>
    AIFindMoveHelp,
    /// <summary>
    /// событие AI найди ход
    /// </summary>
    FindMoveHelp,
    /// <summary>
    /// Lock interface
    /// </summary>
    InterfaceLock,

    /// <summary>
    /// Next chapter in select menu
    /// </summary>
    NextChapter,
    /// <summary>
    /// Previos chapter in select menu
    /// </summary>
    PreviosChapter,

    /// <summary>
    /// Select level In Menu in PopUp
    /// </summary>
    SelectLevel,
    /// <summary>
    /// Change quality for 3D character
    /// </summary>
    Change3DCharsQuality = 40,
    /// <summary>
    /// Change quality on textures, like gem texture or tile texture
    /// </summary>
    ChangeTexturesQuality,
    /// <summary>
    /// Hp change, count or time to next recovery.
    /// </summary>
    ChangeHp,
    /// <summary>
    /// Открыт следующий уровень
    /// </summary>
    NextLevel,

    /// <summary>
    /// Переключение режима редактирования
    /// </summary>
    ToggleEditMode = 46,

    /// <summary>
    /// опа нам открыли новый левелу
    /// </summary>
    NewLevelUnLock,

    #region Skill and Buster

        /// <summary>
        /// Изменяем колв умений
        /// </summary>
    ChangeSkillCount,

    /// <summary>
    /// Изменяем колв бустеров
    /// </summary>
    ChangeBusterCount,

    /// <summary>
    /// Выбор конкретного скилла 
    /// </summary>
    SelectSkill,

    /// <summary>
    /// Нажали на плейс холдер скила, и подняли резульат скила
    /// </summary>
    SkillActivateOnGem,

    /// <summary>
    /// Кнопка выбора скина
    /// </summary>
    SkinChange = 81,
    /// <summary>
    /// Окно облачных приключений
    /// </summary>
    CloudAdventures,
    /// <summary>
    /// Обновление профиля группы
    /// </summary>
    UpdateProfiles,
    /// <summary>
    /// Показать что профиль группы выбран
    /// </summary>
    UpdateCheckIconProfiles,
    /// <summary>
    /// Отключить затемнение скиллов для обучения
    /// </summary>
    SkillEnableForTutorial = 52,

    /// <summary>
    /// Испускаем огонь из звездочек
    /// </summary>
    StarFireOn,

    /// <summary>
    /// Слова комбо воммбо
    /// </summary>
    ComboWombo,

    #endregion

    #region Sound

    /// <summary>
    /// Переключить состояние музыки
    /// </summary>
    SwitchMusicState,

    /// <summary>
    /// Переключить состояние звука
    /// </summary>
    SwitchSoundState,

    #endregion

    /// <summary>
    /// Press on tile, Tag by TileBoardTutorial on tile
    /// </summary>
    PressOnTile,
    /// <summary>
    /// Обычная херня когда летят гемы на сбор
    /// </summary>
    WinGemFly,

    /// <summary>
    /// Выбран бустер
    /// </summary>
    SelectBuster,

    /// <summary>
    /// Отключить затемнение бустеров для обучения
    /// </summary>
    BusteEnableForTutorial,

    /// <summary>
    /// Кнопка плей стала активной
    /// </summary>
    PlayButtonUnlock,

    /// <summary>
    /// Произведен клик на кнопку плей
    /// </summary>
    PlayButtonClick,
	/// <summary>
    /// Активация анимации обучения
    /// </summary>
    TutorStageActivate,
    /// <summary>
    /// Value 64. Numbering restarts at SkillEnableForTutorial = 52 after the block running from
    /// SkinChange = 81 to 84. UIWindowWin broadcasts this member by its ToString name, so renaming
    /// it changes the message key listeners subscribe to.
    /// </summary>
    WinWindowShow,
	/// <summary>
	/// Деактив скиллов
	/// </summary>
    DeactiveSkill,
    /// <summary>
    /// Уровень загружен в кампании, для отображения в окне
    /// </summary>
    LevelLoadedInChap,
    /// <summary>
    /// Изменение профиля группы в окне группы
    /// </summary>
    ChangePlayer,
    /// <summary>
    /// Показать бейж о появлении предложения
    /// </summary>
    ShowOfferBage,
    /// <summary>
    /// Value 69. Inserting a member anywhere after SkillEnableForTutorial shifts every later value
    /// by one.
    /// </summary>
    AddTurns,
    /// <summary>
    /// Value 70. New members here take 71 upward. The eleventh would get 81, the same as
    /// SkinChange, and duplicate values make ToString, and with it the message name, ambiguous.
    /// </summary>
    HelpView

}
