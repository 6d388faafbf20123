/*
 * Replaces a placeholder in the request URL with tokenService.C before running the base DD. When
 * tokenService.A is false and force is not set, the base DD runs if Cache.A returns a time after
 * default(DateTime); otherwise GH runs.
 */
namespace A
{
	using System;

	internal sealed class CGC<T> : MAC<T, String>
	{
		private GP tokenService;
		public CGC(ZHB request, MIB<String, String> mapper, GP tokenService)
		: base(request, mapper, null, null, null)
		{
			this.tokenService = tokenService;
		}
		private void RH()
		{
			this.Request.Url = this.Request.Url.Replace("%%firebasetoken%%", this.tokenService.C);
		}
		public override void DD(Boolean force = default(Boolean))
		{
			if (this.tokenService.A)
			{
				RH();
				base.DD(force);
			}
			else
			{
				if (!force)
					if (Cache.A(this.Request) > default(DateTime))
					{
						base.DD(force);

					}
					else
						GH();

				// Without force, this still runs after the cached load or GH, so the base DD runs
				// again once the callback fires.
				this.tokenService.A((Boolean result) =>
				{
					this.RH();
					this.RH(force);

				});
			}
		}

		protected override void IH(Object response, XHB request)
		{
			base.IH(response, request);

			// Only responses for URLs whose placeholder was already replaced are checked.
			if (request != null)
				if (!request.Url.Contains("%%firebasetoken%%"))
				{
					String message;
					if (GP.A(response, out message))
						NDC.B("!((value) is " + message, new object[0]);

					if (this.tokenService.B(response))
						this.tokenService.C();
				}
		}

		private void RH(Boolean force)
		{
			base.DD(force);
		}
	}
}
