using System;

namespace App.Model
{
    public delegate void ValueChangedHandler(object sender, EventArgs e);

    public delegate void ValidatingHandler(object sender, EventArgs e);

    public delegate void InitializedHandler(object sender, EventArgs e);
}
