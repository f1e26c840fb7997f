/*
 * Abstract base for components that own a binding set, a navigator, a value list, a view state and
 * a ready flag, and raise value-changed, validating and initialized events to subscribers. The
 * constructor builds these collections, registers the seventeen ViewState values into the value
 * list and starts the state at ViewState.aefb. ApplyAll applies each element from the navigator
 * and then raises value-changed. Reset rebuilds the bindings and values, re-registers the states,
 * clears readiness and raises validating. Subclasses supply item lookup, request execution and
 * their bindings.
 */
using System;
using App.Model;
using Exporting;

namespace App.Components
{
	public abstract class ComponentBase : Component2
	{
		private string name = null;

		private BindingSet bindings;

		private Navigator navigation;

		private ValueList values;

		private ViewState state = null;

		private bool isReady = false;

		private event ValueChangedHandler valueChanged;

		private event ValidatingHandler validating;

		private event InitializedHandler initialized;

		private ServiceProvider services;

		public abstract Item GetItem(string m);

		public abstract Item[] GetItems();

		public abstract Item FindItem(string m);

		public abstract void Execute(Request2 m);

		public abstract Binding[] GetBindings();

		protected ComponentBase()
			: this(new ServiceProvider())
		{
		}

		protected ComponentBase(ServiceProvider m)
		{
			services = m;
			// The collections must exist before RegisterStates runs, since it writes into values;
			// the navigator receives this before construction finishes.
			bindings = new BindingSet();
			navigation = new Navigator(this);
			values = new ValueList();
			isReady = false;
			RegisterStates();
			// Assigned to the field directly, so an overriding State setter is not run during
			// construction.
			state = ViewState.aefb;
		}

		public virtual string Name
		{
			get
			{
				string result = name;
				return result;
			}
			set
			{
				name = value;
			}
		}

		public virtual ViewState State
		{
			get
			{
				ViewState result = state;
				return result;
			}
			set
			{
				// A null assignment is reported and falls back to ViewState.aefb rather than
				// keeping the previous state.
				if (value != null)
				{
					state = value;
					return;
				}
				ErrorReporter.aeug(App2.ResourceStrings.apil());
				state = ViewState.aefb;
			}
		}

		public virtual BindingSet Bindings
		{
			get
			{
				BindingSet result = bindings;
				return result;
			}
		}

		public virtual Navigator Navigation
		{
			get
			{
				Navigator result = navigation;
				return result;
			}
		}

		public virtual ValueList Values
		{
			get
			{
				ValueList result = values;
				return result;
			}
		}

		public virtual void ApplyAll()
		{
			foreach (Element item in Navigation.aeoq())
			{
				item.Apply();
			}
			// Raised once after all elements are applied, with null turned into EventArgs.Empty by
			// OnValueChanged.
			OnValueChanged(null);
		}

		public virtual void Reset()
		{
			bindings.aeod();
			values.aefv();
			// Re-registers the seventeen states after the value list call above; readiness is
			// cleared through the virtual property so overrides see it.
			RegisterStates();
			IsReady = false;
			OnValidating(null);
		}

		public virtual bool IsReady
		{
			get
			{
				bool result = isReady;
				return result;
			}
			set
			{
				isReady = value;
			}
		}

		public void AddValueChanged(ValueChangedHandler m)
		{
			valueChanged += m;
		}

		public void RemoveValueChanged(ValueChangedHandler m)
		{
			valueChanged -= m;
		}

		public void AddValidating(ValidatingHandler m)
		{
			validating += m;
		}

		public void RemoveValidating(ValidatingHandler m)
		{
			validating -= m;
		}

		public void AddInitialized(InitializedHandler m)
		{
			initialized += m;
		}

		public void RemoveInitialized(InitializedHandler m)
		{
			initialized -= m;
		}

		public ServiceProvider Services
		{
			get
			{
				ServiceProvider result = services;
				return result;
			}
		}

		private void RegisterStates()
		{
			values.aefv(ViewState.aeel);
			values.aefv(ViewState.aeem);
			values.aefv(ViewState.aeen);
			values.aefv(ViewState.aeeo);
			values.aefv(ViewState.aeep);
			values.aefv(ViewState.aeeq);
			values.aefv(ViewState.aeer);
			values.aefv(ViewState.aees);
			values.aefv(ViewState.aeet);
			values.aefv(ViewState.aeeu);
			values.aefv(ViewState.aeev);
			values.aefv(ViewState.aeew);
			values.aefv(ViewState.aeex);
			values.aefv(ViewState.aeey);
			values.aefv(ViewState.aeez);
			values.aefv(ViewState.aefa);
			values.aefv(ViewState.aefb);
		}

		public virtual void AddBinding(Type m, BindingTarget p)
		{
			// The object cast makes this a plain reference check on the Type argument.
			if ((object)m == null)
			{
				throw new ArgumentNullException(App2.ResourceStrings.anpm());
			}
			if (p == null)
			{
				throw new ArgumentNullException(App2.ResourceStrings.apim());
			}
			bindings.aeoc(m, p);
		}

		protected virtual void OnValueChanged(EventArgs m)
		{
			if (m == null)
			{
				m = EventArgs.Empty;
			}
			// Copying the delegate to a local before the null check keeps a concurrent unsubscribe
			// from nulling it between the check and the call; the other two raisers do the same.
			ValueChangedHandler handler = valueChanged;
			if (handler != null)
			{
				handler(this, m);
			}
		}

		protected virtual void OnValidating(EventArgs m)
		{
			if (m == null)
			{
				m = EventArgs.Empty;
			}
			ValidatingHandler handler = validating;
			if (handler != null)
			{
				handler(this, m);
			}
		}

		protected virtual void OnInitialized(EventArgs m)
		{
			if (m == null)
			{
				m = EventArgs.Empty;
			}
			InitializedHandler handler = initialized;
			if (handler != null)
			{
				handler(this, m);
			}
		}

		public void Initialize(EventArgs m)
		{
			OnInitialized(m);
		}
	}
}
