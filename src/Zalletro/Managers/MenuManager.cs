using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using UnityEngine.Events;
using System.Collections.Generic;
using Zalletro.Tools;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

namespace Zalletro.Managers
{
    public class MenuManager : MonoBehaviour
    {
        [Header("Настройки:")]
        [Tooltip("Текущее отображение меню")]
        public bool menuActive = true;
        [Tooltip("Канвас интерфейса")]
        public Canvas Canvas;
        [Tooltip("Оповещение о закрытии меню")]
        public UnityEvent CloseMenuEvent;
        [Tooltip("Оповещение о закрытии меню")]
        public UnityEvent OpenMenuEvent;
        [Tooltip("Смещение для окон")]
        public Vector2 offset = new Vector2(-100, -100);
        [Tooltip("Элементы интерфейса")]
        public GUI GUI;
        [Tooltip("Для переключения дня и ночи")]
        public Night Night;
        [Tooltip("Окна")]
        public Windows Windows;
        [Tooltip("Значения армии")]
        public Army Army;
        [Tooltip("Значения ресурсов")]
        public Resources Resources;
        [Tooltip("Здания")]
        public Buildings Buildings;
        [Header("Аудио")]
        [Tooltip("Ссылка на аудио миксер")]
        public AudioMixer audioMixer;
        [Tooltip("Событие покупок")]
        public UnityEvent BuyEvent;
        [Tooltip("Событие покупок")]
        public UnityEvent DestroyEvent;
        [Header("Спрайты:")]
        [Tooltip("Видит")]
        public Sprite OpenEye;
        [Tooltip("Не видит")]
        public Sprite CloseEye;
        [Tooltip("Кастомный курсор - день")]
        public Texture2D DayCursor;
        [Tooltip("Кастомный курсор - ночь")]
        public Texture2D NightCursor;
        [Header("Закрытые:")]
        [Tooltip("Разрешение экрана пользователя")]
        public PlayerInput m_Input;
        [Tooltip("Ссылка на компонент")]
        private SoundManager m_SoundManager;
        [Tooltip("Разрешение экрана пользователя")]
        private Resolution[] m_Resolutions;
        private readonly List<CustomRes> m_FixedResolutions = new List<CustomRes>
        {
            new CustomRes(1920, 1080, "1920 x 1080 (Full HD)"),
            new CustomRes(1600, 900, "1600 x 900 (HD+)"),
            new CustomRes(1280, 720, "1280 x 720 (HD)"),
            new CustomRes(1024, 576, "1024 x 576 (Low)")
        };
        private static readonly int BattleHash = Animator.StringToHash("To_Battle");
        private static readonly int TownHash = Animator.StringToHash("To_Town");

        public static MenuManager Instance { get; private set; }

        private void Awake()
        {
            // назначение экземпляра
            Instance = this;

            // проверка доступных элементов
            Validator.CheckFields(this.GUI, this.name, this);
            Validator.CheckFields(this.Windows, this.name, this);
            Validator.CheckFields(this.Army, this.name, this);
            Validator.CheckFields(this.Resources, this.name, this);
            Validator.CheckFields(this.Buildings, this.name, this);

            // иницииализация элементов
            Windows.Init();
            Army.Init();
            Resources.Init();
            Buildings.Init();

            m_Input = GetComponent<PlayerInput>();

            QualitySettings.vSyncCount = 1;
        }

        private void Start()
        {
            m_SoundManager = SoundManager.Instance;
            if (GUI.MasterSlider != null) { SetMasterVolume(GUI.MasterSlider.value); }
            if (GUI.SoundSlider != null) { SetSoundFXVolume(GUI.SoundSlider.value); }
            if (GUI.MusicSlider != null) { SetMusicVolume(GUI.MusicSlider.value); }
            if (GUI.FullscreenToggle != null)
            {
                SetFullscreen(GUI.FullscreenToggle.isOn);
                GUI.FullscreenToggle.onValueChanged.AddListener(SetFullscreen);
            }
            if (GUI.ResolutionDropdown != null)
            {
                FillResolutions();
                SetResolution(0);
                GUI.ResolutionDropdown.onValueChanged.AddListener(SetResolution);
            }

            if (DayCursor != null)
            {
                Cursor.SetCursor(DayCursor, Vector2.zero, CursorMode.Auto);
            }

            StartCoroutine(Timer.DeferredEvent(1, () => { Night.DayEvent?.Invoke(); }));
        }

        private void Update()
        {
            if (m_Input.actions["ESC"].WasPressedThisFrame())
            {
#if UNITY_EDITOR
                Debug.Log("Esc");
#endif
                if (menuActive)
                    CloseMenu();
                else
                    OpenMenu();
            }
        }

        private struct CustomRes
        {
            public int width;
            public int height;
            public string label;

            public CustomRes(int w, int h, string l)
            {
                width = w;
                height = h;
                label = l;
            }
        }

        private void GetResulutions()
        {
            m_Resolutions = Screen.resolutions;
            GUI.ResolutionDropdown.ClearOptions();
            List<string> options = new List<string>();
            int currentResolutionIndex = 0;
            for (int i = 0; i < m_Resolutions.Length; i++)
            {
                int refresh = Mathf.RoundToInt((float)m_Resolutions[i].refreshRateRatio.value);
                string option = m_Resolutions[i].width.ToString() + " x " + m_Resolutions[i].height.ToString() + " (" + refresh.ToString() + "Hz)";
                options.Add(option);
                if (m_Resolutions[i].width == Screen.currentResolution.width)
                    if (m_Resolutions[i].height == Screen.currentResolution.height)
                        currentResolutionIndex = i;
            }

            GUI.ResolutionDropdown.AddOptions(options);
            GUI.ResolutionDropdown.value = currentResolutionIndex;
            GUI.ResolutionDropdown.RefreshShownValue();
        }

        private void FillResolutions()
        {
            GUI.ResolutionDropdown.ClearOptions();
            List<string> options = new List<string>();
            for (int i = 0; i < m_FixedResolutions.Count; i++)
            {
                options.Add(m_FixedResolutions[i].label);
            }
            GUI.ResolutionDropdown.AddOptions(options);
        }

        /// <summary>Загрузка главного меню</summary>
        public void OpenMenu()
        {
            menuActive = true;
            GUI.Menu.SetActive(true);
            if (!Night.On) OpenMenuEvent?.Invoke(); //звук
        }

        /// <summary>Закрытие главного меню</summary>
        public void CloseMenu()
        {
            menuActive = false;
            GUI.Menu.SetActive(false);
            if (!Night.On) CloseMenuEvent?.Invoke(); //звук
        }

        /// <summary>Загрузка сцены</summary>
        public void LoadScene(string name)
        {
            SceneManager.LoadScene(name);
        }

        /// <summary>Выбор панели</summary>
        public void SelectPanel(string name)
        {
            bool founded = false;
            for (int i = 0; i < GUI.Menu.transform.childCount; i++)
            {
                GameObject child = GUI.Menu.transform.GetChild(i).gameObject;
                if(child.name==name)
                {
                    child.SetActive(true);
                    founded = true;
                }
                else { child.SetActive(false); }
            }
            if(!founded) Debug.LogError("Ты ебобо? Ты где панель '"+name+"' хочешь найти сука, нет таких тут блять!");
        }

        /// <summary>Выход из приложения</summary>
        public void ExitApp()
        {
#if UNITY_EDITOR
            Debug.Log("Вышел из игрульки нахуй еба!End");
#endif
            Application.Quit();
        }

        /// <summary>Открыть окно</summary>
        public void OpenWindow(TypeWindow type, GameObject sender, BaseWindowValues values)
        {
            if (Night.On) return;

            if (Windows.Values.TryGetValue(type, out BaseWindow window))
            {

                foreach (var item in Windows.Values)
                    CloseWindow(item.Key);

                CanvasGroup canvasGroup = window.Canvas;
                window.Open(values);
                window.Sender = sender;
                Vector2 mousePosition = (Pointer.current != null ? Pointer.current.position.ReadValue() : Vector2.zero) + offset;
                float screenWidth = Screen.width;
                float screenHeight = Screen.height;
                RectTransform rectTransform = canvasGroup.GetComponent<RectTransform>();
                float scale = Canvas != null ? Canvas.transform.localScale.x : 1;
                float windowWidth = rectTransform.rect.width * scale;
                float windowHeight = rectTransform.rect.height * scale;
                mousePosition.x = Mathf.Clamp(mousePosition.x, windowWidth / 2, screenWidth - windowWidth / 2);
                mousePosition.y = Mathf.Clamp(mousePosition.y, windowHeight / 2, screenHeight - windowHeight / 2);
                rectTransform.position = mousePosition;
                canvasGroup.alpha = 1;
                canvasGroup.interactable = true;
                canvasGroup.blocksRaycasts = true;
                canvasGroup.transform.SetAsLastSibling();
            }
        }

        /// <summary>Закрыть окно</summary>
        public void CloseWindow(TypeWindow type)
        {
            if (Windows.Values.TryGetValue(type, out BaseWindow window))
            {
                window.Canvas.alpha = 0;
                window.Canvas.interactable = false;
                window.Canvas.blocksRaycasts = false;
            }
        }

        /// <summary>Выпилить здание</summary>
        public void Destroy(string name, GameObject sender)
        {
            CreateBuilding(name, sender);
            DestroyEvent?.Invoke();
            Destroy(sender);
        }

        /// <summary>Построить здание, если нет активного ночного времени. Первый символ имени - тип окна.</summary>
        public void Build(string name)
        {
            if (Night.On || string.IsNullOrEmpty(name)) return;

            if (int.TryParse(name[0].ToString(), out int type))
            {
                name = name.Substring(1, name.Length - 1);
                if (Windows.Values.TryGetValue((TypeWindow)type, out BaseWindow window))
                {
                    if (window.Sender == null) return;
                    CreateBuilding(name, window.Sender);
                    BuyEvent?.Invoke();
                    CloseWindow((TypeWindow)type);
                    Destroy(window.Sender);
                    window.Sender = null;
                }
            }
        }

        /// <summary>Создать строение</summary>
        public void CreateBuilding(string name, GameObject sender)
        {
            if (sender == null) return;
            if (Buildings.Values.TryGetValue(name, out GameObject building))
            {
                Vector3 pos = sender.transform.position;
                Quaternion rot = sender.transform.rotation;
                Transform parent = sender.transform.parent;
                Instantiate(building, pos, rot, parent);
            }
        }

        /// <summary>Громкость мастер</summary>
        public void SetMasterVolume(float level)
        {
            audioMixer.SetFloat("masterVolume", Mathf.Log10(level) * 20);
        }

        /// <summary>Громкость звука</summary>
        public void SetSoundFXVolume(float level)
        {
            audioMixer.SetFloat("soundFXVolume", Mathf.Log10(level) * 20);
        }

        /// <summary>Громкость музыки</summary>
        public void SetMusicVolume(float level)
        {
            audioMixer.SetFloat("musicVolume", Mathf.Log10(level) * 20);
        }

        /// <summary>Включить полноэкранный режим</summary>
        public void SetFullscreen(bool isFullscreen)
        {
            Screen.fullScreenMode = isFullscreen ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed;
        }

        /// <summary>Установить разрешение экрана</summary>
        public void SetResolution(int resolutionIndex)
        {
            CustomRes res = m_FixedResolutions[resolutionIndex];
            Screen.SetResolution(res.width, res.height, Screen.fullScreenMode);
        }

        /// <summary>Установить значение для армии</summary>
        public void SetArmy(string name, string value)
        {
            if (Army.Values.TryGetValue(name, out TMP_Text text))
            {
                text.text = value;
            }
        }

        /// <summary>Установить значение для ресурсов</summary>
        public void SetResources(string name, string value)
        {
            if (Resources.Values.TryGetValue(name, out TMP_Text text))
            {
                text.text = value;
            }
        }

        /// <summary>Установить значение для даты</summary>
        public void SetDay(string value)
        {
            GUI.DayText.text = value;
        }

        /// <summary>Переключиться на День</summary>
        public void SwitchToDay()
        {
            Night.On = false;
            Night.DayCamera.SetActive(true);
            Night.NightSky.SetActive(false);
            Night.Player.SetActive(false);
            GUI.Day_HUD.SetActive(true);
            GUI.Night_HUD.SetActive(false);
            Night.Spots.SetActive(false);

            // проход в обратном порядке, чтобы корректно удалять дочерние элементы при перемещении списка
            for (int i = Night.Enemys.transform.childCount - 1; i >= 0; i--)
            {
                Destroy(Night.Enemys.transform.GetChild(i).gameObject);
            }
            Cursor.SetCursor(DayCursor, Vector2.zero, CursorMode.Auto);

            Night.DayEvent?.Invoke();
        }

        /// <summary>Переключиться на Ночь</summary>
        public void SwitchToNight()
        {
            Night.On = true;
            Night.DayCamera.SetActive(false);
            Night.NightSky.SetActive(true);
            int num = Randomizer.Next(Night.Start.childCount);
            Night.Player.transform.position = Night.Start.GetChild(num).position;
            Night.Player.SetActive(true);
            GUI.Day_HUD.SetActive(false);
            GUI.Night_HUD.SetActive(true);
            Night.Spots.SetActive(true);

            // проход по всем точкам и случайное определение - включены они или нет
            for (int i = Night.Spots.transform.childCount - 1; i >= 0; i--)
            {
                bool res = Randomizer.Testluck(50);
                Night.Spots.transform.GetChild(i).gameObject.SetActive(res);
            }

            Cursor.SetCursor(NightCursor, Vector2.zero, CursorMode.Auto);

            Night.NightEvent?.Invoke();
        }

        /// <summary>Установить затемнение</summary>
        public void SetFade(float alpha)
        {
            GUI.Fade.alpha = alpha;
        }

        /// <summary>Включить режим оповещения о набеге</summary>
        public void ToBattle()
        {
            GUI.CameraAnim.SetTrigger(BattleHash);
            StartCoroutine(Timer.DeferredEvent(0.2f, () => { GUI.CameraAnim.ResetTrigger(BattleHash); }));
        }

        /// <summary>Включить режим оповещения о мирном времени</summary>
        public void ToTown()
        {
            GUI.CameraAnim.SetTrigger(TownHash);
            StartCoroutine(Timer.DeferredEvent(0.2f, () => { GUI.CameraAnim.ResetTrigger(TownHash); }));
        }
    }

    /// <summary>Внешний интерфейс меню</summary>
    [System.Serializable]
    public class GUI
    {
        [Header("Основные панели:")]
        [Tooltip("Дневной интерфейс")]
        public GameObject Day_HUD;
        [Tooltip("Ночной интерфейс")]
        public GameObject Night_HUD;
        [Tooltip("Меню")]
        public GameObject Menu;
        [Tooltip("Затемнение экрана")]
        public CanvasGroup Fade;
        [Header("Настройки звука:")]
        [Tooltip("Слайдер мастера")]
        public Slider MasterSlider;
        [Tooltip("Слайдер звука")]
        public Slider SoundSlider;
        [Tooltip("Слайдер музыки")]
        public Slider MusicSlider;
        [Header("Настройки графики:")]
        [Tooltip("Переключатель полного экрана")]
        public Toggle FullscreenToggle;
        [Tooltip("Разрешение экрана")]
        public TMP_Dropdown ResolutionDropdown;
        [Header("Камера:")]
        [Tooltip("Аниматор камеры")]
        public Animator CameraAnim;
        [Header("Надписи:")]
        [Tooltip("Строка дня")]
        public TMP_Text DayText;
    }

    /// <summary>Данные для переключения день и ночи</summary>
    [System.Serializable]
    public class Night
    {
        public bool On;
        public GameObject NightSky;
        public GameObject DayCamera;
        public GameObject Player;
        public Transform Start;
        public GameObject Bildings;
        public GameObject Spots;
        public GameObject Enemys;
        public UnityEvent DayEvent;
        public UnityEvent NightEvent;
    }

    /// <summary>Интерфейс для окна</summary>
    [System.Serializable]
    public class Windows
    {
        public Dictionary<TypeWindow, BaseWindow> Values = new Dictionary<TypeWindow, BaseWindow>();
        [SerializeField] private HiringWindow HiringWindow;
        [SerializeField] private CastleWindow CastleWindow;
        [SerializeField] private BuildWindow BuildWindow;
        [SerializeField] private RepareWindow RepareWindow;
        [SerializeField] private InfoProdWindow InfoProdWindow;
        [SerializeField] private InfoArmyWindow InfoArmyWindow;
        public void Init()
        {
            Values[TypeWindow.Hiring] = HiringWindow;
            Values[TypeWindow.Castle] = CastleWindow;
            Values[TypeWindow.Build] = BuildWindow;
            Values[TypeWindow.Repare] = RepareWindow;
            Values[TypeWindow.InfoProd] = InfoProdWindow;
            Values[TypeWindow.InfoArmy] = InfoArmyWindow;
        }
    }
}
