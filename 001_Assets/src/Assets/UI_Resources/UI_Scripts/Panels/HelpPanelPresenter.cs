/*
 * Drives the help window. The first Setup builds the chapter list once, creates one navigation
 * toggle per chapter and shows the first chapter; later calls only hide the navigation list.
 * Chapters change through a navigation toggle or through Previous and Next, and each path keeps
 * _currentIndex, the title text and the button states in step.
 */
using System.Linq;
using DravaRix;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class HelpPanelPresenter : Presenter<HelpPanel> 
    {
        private HelpContent _content;
        private int _currentIndex;
        /// <summary>
        /// Prevents duplicate navigation items on repeated Setup calls and makes toggle events that
        /// arrive before the build completes do nothing.
        /// </summary>
        private bool _initialized;

        public void Setup()
        {
            View.ToggleNavigationContainer(false);

            if (_initialized == false)
            {
                _currentIndex = 0;
                var dialogue = "help_ui_dialogue".Loc();

                _content = new HelpContent();

                var welcomeChapter = new HelpChapter("Welcome", dialogue);

                _content.Chapters = new[]
                {
                    welcomeChapter, 
                };

                foreach (var chapt in _content.Chapters)
                {
                    var firstChapter = _content.Chapters.First() == chapt;
                    var navItem = View.CreateNavigationItem();
                    var navToggle = navItem.GetComponent<ToggleCustom>();

                    navToggle.group = View.NavigationGroup;
                    // Only the first chapter's toggle starts on, and the listener is attached
                    // afterwards, so this assignment does not call it.
                    navToggle.isOn = firstChapter;
                    navToggle.onValueChanged.AddListener(OnNavigationToggled);

                    navItem.Setup(chapt.Title, chapt.Title);
                }

                SetContent(_content.Chapters[_currentIndex]);

                _initialized = true;
            }
        }

        private void SetContent(HelpChapter chapter)
        {
            // A single chapter shows its bare title; with more chapters the position is appended,
            // so index 1 of 3 gives "Title (2/3)".
            View.ChapterName.text = _content.Chapters.Length <= 1
                ? chapter.Title
                : string.Format("{0} ({1}/{2})", chapter.Title, _currentIndex + 1, _content.Chapters.Length);
            
            View.ChapterContent.text = chapter.Content;
        }

        public void OnNavigationToggled(bool isOn)
        {
            if (_initialized == false)
                return;

            var activeToggle = View.NavigationGroup.ActiveToggles().FirstOrDefault() as ToggleCustom;

            if (activeToggle == null)
                return;
            
            var activeItem = activeToggle.GetComponent<NavigationItem>();

            // The chapter is found by matching the active item's label text to the chapter titles,
            // so titles must be unique and must appear unchanged on the label.
            var chapter = _content.Chapters.FirstOrDefault(
                c => c.Title.Equals(activeItem.NavigationNameLabel.text));

            _currentIndex = _content.Chapters.IndexOf(chapter);

            View.ToggleNavigationContainer(false);
            SetContent(chapter);

            UpdatePageButtonInteractability();
        }

        public void ToggleNavigationContainer()
        {
            var shouldBeActive = View.NavigationContainer.activeSelf == false;
            // Turning every toggle off leaves none active, so the resulting OnNavigationToggled
            // calls return early and the current chapter stays on screen.
            View.NavigationGroup.SetAllTogglesOff();
            View.ToggleNavigationContainer(shouldBeActive);
        }

        public void Previous()
        {
            // Clamped at 0, so Previous on the first chapter simply reloads it.
            _currentIndex = _currentIndex - 1 >= 0 ? _currentIndex - 1 : 0;
            UpdatePageButtonInteractability();

            var chapter = _content.Chapters[_currentIndex];
            SetContent(chapter);
        }

        public void Next()
        {
            // Clamped at the last index; with one chapter Next stays on 0 and both page buttons
            // end up disabled.
            _currentIndex = _currentIndex + 1 < _content.Chapters.Length
                ? _currentIndex + 1
                : _content.Chapters.Length - 1;

            UpdatePageButtonInteractability();

            var chapter = _content.Chapters[_currentIndex];
            SetContent(chapter);
        }

        private void UpdatePageButtonInteractability()
        {
            View.PreviousButton.interactable = _currentIndex > 0;
            View.NextButton.interactable = _currentIndex < _content.Chapters.Length - 1;
        }
    }
}
