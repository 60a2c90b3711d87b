public delegate void OnWindowResize();
